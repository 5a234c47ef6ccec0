/*
 * Checks the rules underneath the jobs. These are which user roles enable the reset button, and
 * how slave-list bits become device states and tooltips. They also cover BitOperation's splitting
 * of raw values, the rebuilding of IO-connection groups when the instance count changes, and a
 * device that lacks the module object.
 */
using System.Linq;
using System.Xml.Linq;
using MELSALIO.FXM.DiagnosisModel.Utility;
using Xunit;

namespace MELSALIO.FXM.DiagnosisModel.Tests
{
    /// <summary>
    /// The rules, branches and error paths that the jobs rest on
    /// </summary>
    public class DiagnosisRuleTests
    {
        /// <summary>
        /// With the default "Regular" from the layout test, only the unknown and Observer roles
        /// disable the button.
        /// </summary>
        [Theory]
        [InlineData("Observer", "false")]
        [InlineData("no such role", "false")]
        [InlineData("Service", "true")]
        public void ResetButton_IsEnabledByTheUserRole(string userRoleName, string enabled)
        {
            var diagnosis = new Diagnosis(userRoleName: userRoleName);

            var layout = XElement.Parse(diagnosis.Controller.GetDiagnosisLayoutDescription());

            Assert.Equal(enabled, (string)layout.Descendants("Button").Single().Attribute("enabled"));
        }

        [Fact]
        public void SlaveList_GivesEachDeviceStateAndItsTooltip()
        {
            var diagnosis = new Diagnosis();
            // devices 1-7 and 70 configured; 1, 2, 3, 7, 8 and 70 live; 3, 4 and 7 with diagnosis; 2, 6 and 7 stopped
            diagnosis.Device.Load(new[]
            {
                "0301 1 16 7F00000000000000 2000000000000000",
                "0301 1 17 C700000000000000 2000000000000000",
                "0301 1 18 4C00000000000000 0000000000000000",
                "0301 1 19 6200000000000000 0000000000000000",
            });

            diagnosis.Controller.RequestFxmSlaveListData();
            diagnosis.WaitFor(106);
            var devices = XElement.Parse(diagnosis.Controller.GetFxmSlaveListData()).Descendants("Device").ToList();

            // Devices 7 and 8 read 0: device 7 has every flag set, and device 8 is live but not
            // configured.
            Assert.Equal(new[] { "1", "2", "3", "4", "5", "6", "0", "0" }, devices.Take(8).Select(device => (string)device.Attribute("state")));
            Assert.Equal("1", (string)devices[69].Attribute("state"));
            Assert.Equal("SLAVELIST_STATE_ERROR", (string)devices[3].Attribute("tooltip"));
            Assert.Equal("SLAVELIST_STATE_NOT_RESPONDING", (string)devices[4].Attribute("tooltip"));
            // Only states 4 and 5 carry a tooltip; every other device has an empty one.
            Assert.All(devices.Where((device, index) => index != 3 && index != 4), device => Assert.Equal("", (string)device.Attribute("tooltip")));
        }

        [Fact]
        public void BitOperation_SplitsLedDataIntoTwoBitValuesAndSlaveListsIntoBits()
        {
            // The value is split two bits at a time from the lowest. 0xE4 gives 0, 1, 2, 3 and
            // 0x1B gives 3, 2, 1, 0.
            Assert.Equal(new byte[] { 0, 1, 2, 3, 3, 2, 1, 0 }, BitOperation.GetFxmLedData(0x1BE4));

            // The first argument fills bits 0-63 and the second bits 64-127, so its top bit lands
            // at index 127.
            var bits = BitOperation.GetSlaveLivelistData(0x1, 0x8000000000000000);

            Assert.Equal(128, bits.Length);
            Assert.Equal(new[] { 0, 127 }, Enumerable.Range(0, 128).Where(bit => bits[bit]));
        }

        [Fact]
        public void DynamicGroups_AreRemadeWhenTheInstanceCountChanges()
        {
            var diagnosis = new Diagnosis();
            diagnosis.ReadCommonDiagnosisData();
            diagnosis.Device.Load(new[] { "0301 1 0A 0100", "0302 1 01 00" });
            // Requests is filled under this lock by SendRequest on the communication thread, so
            // the clear takes the same lock.
            lock (diagnosis.Requests)
            {
                diagnosis.Requests.Clear();
            }

            // After the reload the second IO-connection instance is gone. A query for it finds no
            // rows, and no request is sent to class 0x0302 instance 2.
            var data = diagnosis.ReadCommonDiagnosisData();

            Assert.Equal("IO_CONNECTION_CLOSED", Diagnosis.Row(data, "IO_CONNECTION_STATE"));
            Assert.Empty(XElement.Parse(diagnosis.Controller.GetSpecificCommonDiagnosisData("IO_CONNECTION_STATE_2")).Descendants("Parameter"));
            Assert.DoesNotContain(diagnosis.Requests, request => request.Address.OId.Class == 0x0302 && request.Address.OId.Instance == 2);
        }

        [Fact]
        public void DeviceWithoutTheModuleObject_LogsTheErrorAndStillSendsTheLedViewEvent()
        {
            // The device holds only one class-0x0302 value, so the LED read cannot succeed. Event
            // 104 still arrives, and every LED keeps state 1.
            var diagnosis = new Diagnosis(loadSample: false);
            diagnosis.Device.Load(new[] { "0302 1 01 01" });

            diagnosis.Controller.RequestLedViewData();
            diagnosis.WaitFor(104);

            Assert.All(XElement.Parse(diagnosis.Controller.GetLedViewData()).Elements("Control"),
                control => Assert.Equal("1", (string)control.Attribute("state")));
        }
    }
}
