public class PlanPanelRecord
{
}
