namespace MELSALIO.FXM.UtilityLib.DiagonosisInteractionModel.DeviceStateInformation
{
    /// <summary>
    /// The state of a device in the slave list, as its UI shows it
    /// </summary>
    public enum DeviceStates
    {
        Unknown,
        RunSynchron,
        ApplicationPassive,
        Warning,
        Error,
        NotResponding,
        Disconnect,
        CommunicationLost,
    }
}
