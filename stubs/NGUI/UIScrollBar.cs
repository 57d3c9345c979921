// Stand-in for NGUI's UIScrollBar: a progress bar used as a scroll position.
public class UIScrollBar : UIProgressBar
{
}
