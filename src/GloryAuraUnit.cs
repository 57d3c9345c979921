public class GloryAuraUnit
{
}
