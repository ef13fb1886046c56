namespace UnionBudget.Model
{
    /// <summary>
    /// is_launch 1 lets the app show its documents; any other value shows alert_msg instead.
    /// </summary>
    public class AppLaunchModel
    {
        public int is_launch { get; set; }
        public string alert_msg { get; set; }
    }
}
