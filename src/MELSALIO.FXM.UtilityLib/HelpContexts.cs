namespace MELSALIO.FXM.UtilityLib
{
    /// <summary>
    /// The ids of the help topics of the DTM's views
    /// </summary>
    public static class HelpContexts
    {
        public const int IdCount2 = 2;
        public const int IdCount3 = 3;
        public const int IdCount7 = 7;
        public const int IdCount8 = 8;
    }
}
