/*
 * Holds string constants for parameter and group identifiers used as lookup keys into the
 * diagnosis parameter model; for example, GroupId.StateGroup is what the LED view connector passes
 * to GetGroup. The values are the keys themselves, so editing one changes which group or parameter
 * a lookup finds.
 */
namespace MELSALIO.FXM.DiagnosisModel
{
    public class ParameterId
    {
        public const string FxmSlaveProgList1 = "Fxm Slave ProgList 1";
        public const string FxmSlaveProgList2 = "Fxm Slave ProgList 2";
        public const string FxmSlaveLiveList1 = "Fxm Slave LiveList 1";
        public const string FxmSlaveLiveList2 = "Fxm Slave LiveList 2";
        public const string FxmSlaveDiagList1 = "Fxm Slave DiagList 1";
        public const string FxmSlaveDiagList2 = "Fxm Slave DiagList 2";
        public const string FxmSlaveWaitList1 = "Fxm Slave WaitList 1";
        public const string FxmSlaveWaitList2 = "Fxm Slave WaitList 2";


        //these variables are for icon
        public const string FxmDisplay = "Fxm Display";
        public const string FxmOpState = "FxmOpState";
        public const string FxmFbState = "FxmFBState";
        public const string FxmFbHealth = "FxmFBHealth";
    }

    public class GroupId
    {
        public const string StateGroup = "StateGroup";
        public const string CommonGroup = "CommonGroup";
        public const string LifelistGroup = "LifelistGroup";
    }
}
