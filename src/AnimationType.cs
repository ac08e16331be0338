/// <summary>
/// Run values come first and match the run_N animation names; the directions are the runs.
/// </summary>
public enum AnimationType
{
    Run_1 = 1,
    Run_2 = 2,
    Run_3 = 3,
    Run_4 = 4,
    Top = Run_1,
    Right = Run_2,
    Bottom = Run_3,
    Left = Run_4,
    Action,
    Attack
}
