using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Xunit;

namespace MELSALIO.FXM.DiagnosisModel.Tests
{
    /// <summary>
    /// One test a job of the diagnosis controller, as its host calls it
    /// </summary>
    public class DiagnosisControllerTests
    {
        /// <summary>
        /// CIP service code of the Get-and-clear requests that the reset action sends; tests pick
        /// out these requests from the recorded ones by this code.
        /// </summary>
        private const byte GetAndClear = 0x4C;

        /// <summary>
        /// Nothing has been read from the device yet: the op mode still shows its idle value, and
        /// every row that has a state reports "1". CONFIGURED_WATCH_DOG is left out of that check;
        /// it holds the caller's 250 from GetWatchDogAndHoldupTime.
        /// </summary>
        [Fact]
        public void Initialize_BuildsTheModelFromTheConfigFiles()
        {
            var diagnosis = new Diagnosis();

            var data = XElement.Parse(diagnosis.Controller.GetCommonDiagnosisData());

            var groups = data.Descendants("Parameters").Single().Elements().Select(group => (string)group.Attribute("name"));
            Assert.Equal(new[] { "DIAGNOSIS_MODULE", "DIAGNOSIS_CANOPEN", "DIAGNOSIS_IO_CONNECTION" }, groups);
            Assert.Equal("FXM_OP_MODE_IDLE", Diagnosis.Row(data, "FXM_OP_MODE"));
            Assert.All(data.Descendants("Parameter").Where(row => row.Attribute("state") != null && (string)row.Attribute("name") != "CONFIGURED_WATCH_DOG"),
                row => Assert.Equal("1", (string)row.Attribute("state")));
        }

        [Fact]
        public void GetDiagnosisLayoutDescription_GivesThreeViewsAndTheChecksumEvent()
        {
            var diagnosis = new Diagnosis();

            var layout = XElement.Parse(diagnosis.Controller.GetDiagnosisLayoutDescription());
            // Event 119 follows the first layout call and is taken off the queue here. The next
            // WaitFor then sees only the event that follows SetChecksumState(false).
            diagnosis.WaitFor(119);
            diagnosis.Controller.SetChecksumState(false);
            diagnosis.Controller.GetDiagnosisLayoutDescription();

            // The text is the untranslated key, since GetNlsString returns it unchanged.
            Assert.Equal("ICON_TOOLTIP_INSTANCESTATE_CHECKSUM_DISMATCH", diagnosis.WaitFor(118));
            Assert.Equal(new[] { "CXM_Status", "FXM_Slave_LiveList", "CXM_Expert_Diagnostic" },
                layout.Descendants("GenericView").Select(view => (string)view.Attribute("tag")));
            var button = layout.Descendants("Button").Single();
            // The button's actionId 3 is the value the reset test passes to TriggerAction; the
            // default "Regular" role leaves it enabled.
            Assert.Equal("3", (string)button.Attribute("actionId"));
            Assert.Equal("true", (string)button.Attribute("enabled"));
        }

        [Fact]
        public void LedViewData_HoldsTheStatesReadFromTheDevice()
        {
            var diagnosis = new Diagnosis();

            diagnosis.Controller.RequestLedViewData();
            diagnosis.WaitFor(104);
            var controls = XElement.Parse(diagnosis.Controller.GetLedViewData()).Elements("Control").ToList();

            // Each control is checked as tag:value:state; state 0 on all three means every LED
            // value was read from the device.
            Assert.Equal(new[] { "FxmOpState:2:0", "FxmFBState:1:0", "FxmFBHealth:0:0" },
                controls.Select(c => c.Attribute("tag").Value + ":" + c.Attribute("value").Value + ":" + c.Attribute("state").Value));
        }

        [Fact]
        public void FxmSlaveListData_ListsThe126DevicesWithTheirStates()
        {
            var diagnosis = new Diagnosis();

            diagnosis.Controller.RequestFxmSlaveListData();
            diagnosis.WaitFor(106);
            var control = XElement.Parse(diagnosis.Controller.GetFxmSlaveListData()).Element("Control");

            Assert.Equal("SlaveList_DataGridView", (string)control.Attribute("tag"));
            var devices = control.Descendants("Device").ToList();
            // The list always has 126 entries, one per device, and the checks go by position:
            // devices[64] is device 65.
            Assert.Equal(126, devices.Count);
            Assert.Equal(new[] { "1", "3", "5", "2", "0" }, devices.Take(5).Select(device => (string)device.Attribute("state")));
            Assert.Equal("1", (string)devices[64].Attribute("state"));
        }

        [Fact]
        public void CommonDiagnosisData_ShowsTheDeviceValuesInTheirFormats()
        {
            var diagnosis = new Diagnosis();

            var data = diagnosis.ReadCommonDiagnosisData();

            Assert.Equal("CommonDiagnosis_PropertyGrid", (string)data.Element("Control").Attribute("tag"));
            Assert.Equal("FXM_OP_MODE_RUN", Diagnosis.Row(data, "FXM_OP_MODE"));
            Assert.Equal("DIAGNOSIS_YES", Diagnosis.Row(data, "FXM_STATUS_CONFIGURED"));
            Assert.Equal("DIAGNOSIS_NO", Diagnosis.Row(data, "FXM_STATUS_BUS_OFF"));
            // The units are NLS keys, and the CPU rate shows in angle brackets. The error code is
            // shown as hex with a 0x prefix.
            Assert.Equal("<42> UNIT_percent", Diagnosis.Row(data, "CPU_RATE_AVAILABLE"));
            Assert.Equal("0xBEEF", Diagnosis.Row(data, "FXM_ERROR_CODE"));
            Assert.Equal("25.00 UNIT_percent", Diagnosis.Row(data, "FXM_BUS_LOAD"));
            Assert.Equal("FXM10", Diagnosis.Row(data, "FXM_FIRMWARE_NAME"));
            Assert.Equal("1500 UNIT_microseconds", Diagnosis.Row(data, "FXM_FB_MAX_SCAN"));
            Assert.Equal("800 UNIT_microseconds", Diagnosis.Row(data, "FXM_FB_MIN_SCAN"));
            Assert.Equal("3", Diagnosis.Row(data, "FXM_BUS_ERROR_COUNTER"));
            Assert.Equal("1", Diagnosis.Row(data, "FXM_BUS_OVERRUN_COUNTER"));

            // The IO-connection group holds the watchdog row first, then one instance group per
            // connection, each listing its state and then its count.
            var ioConnections = data.Descendants("Parameter").Single(row => (string)row.Attribute("name") == "DIAGNOSIS_IO_CONNECTION");
            Assert.Equal("CONFIGURED_WATCH_DOG", (string)ioConnections.Elements().First().Attribute("name"));
            Assert.Equal("250 UNIT_milliseconds", Diagnosis.Row(data, "CONFIGURED_WATCH_DOG"));
            var instances = ioConnections.Elements().Where(row => (string)row.Attribute("name") == "DIAGNOSIS_IO_CONNECTION_INSTANCE").ToList();
            Assert.Equal(new[] { "IO_CONNECTION_OPEN:5", "IO_CONNECTION_CLOSED:7" },
                instances.Select(instance => string.Join(":", instance.Elements().Select(row => (string)row.Attribute("value")))));
        }

        [Fact]
        public void SpecificCommonDiagnosisData_GivesJustTheKnownParametersAsked()
        {
            var diagnosis = new Diagnosis();
            diagnosis.ReadCommonDiagnosisData();

            // The _2 suffix picks the second instance, and its row comes back under the plain name
            // IO_CONNECTION_STATE. The unknown name is dropped with no error, and the reply is
            // marked as a partial update.
            var data = XElement.Parse(diagnosis.Controller.GetSpecificCommonDiagnosisData("FXM_BUS_LOAD,IO_CONNECTION_STATE_2,NO_SUCH_PARAMETER"));

            var parameters = data.Descendants("Parameters").Single();
            Assert.Equal("Part", (string)parameters.Attribute("updateType"));
            Assert.Equal(new[] { "FXM_BUS_LOAD:25.00 UNIT_percent", "IO_CONNECTION_STATE:IO_CONNECTION_CLOSED" },
                parameters.Elements().Select(row => row.Attribute("name").Value + ":" + row.Attribute("value").Value));
        }

        [Fact]
        public void ResetAction_ClearsEachCounterOnceAndTheyReadBackAsZero()
        {
            var diagnosis = new Diagnosis();
            diagnosis.ReadCommonDiagnosisData();

            diagnosis.Controller.TriggerAction("CXM_Expert_Diagnostic", "", 3);
            // WaitForRequests gives up quietly after 10 seconds; if fewer than three requests
            // arrive, the order assertion below fails instead.
            diagnosis.WaitForRequests(GetAndClear, 3);
            var data = diagnosis.ReadCommonDiagnosisData();

            // The expected list gives the order sent, as class/instance/attribute. It is one clear
            // of attribute 11 on class 0x0301 instance 1, then attribute 2 on each of the two
            // class-0x0302 instances.
            Assert.Equal(new[] { "0301/1/11", "0302/1/2", "0302/2/2" }, diagnosis.RequestsOf(GetAndClear)
                .Select(request => request.Address.OId).Select(id => id.Class.ToString("X4") + "/" + id.Instance + "/" + id.Attribute));
            Assert.Equal("0", Diagnosis.Row(data, "FXM_BUS_ERROR_COUNTER"));
            Assert.Equal("0", Diagnosis.Row(data, "FXM_BUS_OVERRUN_COUNTER"));
            Assert.All(data.Descendants("Parameter").Where(row => (string)row.Attribute("name") == "IO_CONNECTION_TIMEOUTS"),
                row => Assert.Equal("0", (string)row.Attribute("value")));
        }

        [Fact]
        public void OtherActions_ResetNothing()
        {
            var diagnosis = new Diagnosis();
            diagnosis.ReadCommonDiagnosisData();

            diagnosis.Controller.TriggerAction("CXM_Expert_Diagnostic", "", 2);
            // No event marks the end of an action that does nothing. The test waits a fixed 200 ms
            // and then checks that no Get-and-clear request went out.
            Thread.Sleep(200);

            Assert.Empty(diagnosis.RequestsOf(GetAndClear));
        }

        [Fact]
        public void CommunicationFailure_MakesTheParametersInsecure()
        {
            var diagnosis = new Diagnosis();
            // The LED and slave-list data are read first, so the failure has values to mark.
            diagnosis.Controller.RequestLedViewData();
            diagnosis.WaitFor(104);
            diagnosis.Controller.RequestFxmSlaveListData();
            diagnosis.WaitFor(106);

            diagnosis.Controller.NotifyUiWhenCommunicationFailed();

            diagnosis.WaitFor(120);
            Assert.All(XElement.Parse(diagnosis.Controller.GetLedViewData()).Elements("Control"),
                control => Assert.Equal("1", (string)control.Attribute("state")));
            var devices = XElement.Parse(diagnosis.Controller.GetFxmSlaveListData()).Descendants("Device").ToList();
            // The four configured devices all become state 7, and the unconfigured fifth stays 0.
            // Device 3 read as state 5 before the failure, a state that carries a tooltip, and now
            // its tooltip is empty.
            Assert.Equal(new[] { "7", "7", "7", "7", "0" }, devices.Take(5).Select(device => (string)device.Attribute("state")));
            Assert.Equal("", (string)devices[2].Attribute("tooltip"));
        }

        [Fact]
        public void Example_ReportsACommandItCannotCallAndReadsOn()
        {
            var output = new StringWriter();
            var standardInput = Console.In;
            var standardOutput = Console.Out;
            // 99999999999 does not fit in a 32-bit integer. The example has to report that command
            // and then still answer the next line.
            Console.SetIn(new StringReader("TriggerAction view param 99999999999\nGetLedViewData\n"));
            Console.SetOut(output);
            // The console is restored in finally, so later tests write to the real console even if
            // the entry point throws.
            try
            {
                Assembly.Load("Example").EntryPoint.Invoke(null, new object[] { new[] { "device.txt", "Regular" } });
            }
            finally
            {
                Console.SetIn(standardInput);
                Console.SetOut(standardOutput);
            }

            var lines = output.ToString().Split(Environment.NewLine);
            Assert.Equal("cannot call: TriggerAction view param 99999999999", lines[0]);
            Assert.StartsWith("<ViewData>", lines[1]);
        }
    }
}
