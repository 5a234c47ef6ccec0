using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using DeviceStandIn;
using Fdt.Cip;
using Fdt.Communication.Cip;
using MELSALIO.FXM.CipCommunication;
using MELSALIO.FXM.DiagnosisModel;
using MELSALIO.FXM.Interop.Interfaces;
using Xunit;

namespace MELSALIO.FXM.DiagnosisModel.Tests
{
    /// <summary>
    /// The diagnosis model joined as the host joins it: the controller, the real CIP communication on the
    /// device stand-in (each answered request recorded), and the caller's interfaces in their plainest form.
    /// </summary>
    public sealed class Diagnosis : ILanguageSupport, IUiUpdateService, IDtmInfoProvider, IConfigurationDataProvider, IUnityEventLogger, ICipChannel
    {
        /// <summary>
        /// OnUpdateUi may be called from threads other than the test's, so events go through a
        /// blocking queue that WaitFor takes from.
        /// </summary>
        private readonly BlockingCollection<Tuple<int, string>> _events = new BlockingCollection<Tuple<int, string>>();

        public readonly FxmDevice Device = new FxmDevice();
        public readonly List<CipTransactionRequest> Requests = new List<CipTransactionRequest>();
        public readonly DiagnosisController Controller = new DiagnosisController();

        public Diagnosis(bool loadSample = true, string userRoleName = "Regular")
        {
            if (loadSample)
            {
                Device.Load(File.ReadLines(Path.Combine(AppContext.BaseDirectory, "device.txt")));
            }
            UserRoleName = userRoleName;
            Controller.Initialize(this, this, new CipCommunicationHandler(this), this, this, this);
        }

        public string UserRoleName { get; private set; }

        /// <summary>Waits for the UI event of that id, passing over the others, and gives its text</summary>
        public string WaitFor(int eventId)
        {
            Tuple<int, string> uiEvent;
            // Each take waits up to 10 s. Events of other ids are taken and dropped, so waiting
            // for an id consumes any event queued ahead of it, and that earlier event can no
            // longer be waited for.
            while (_events.TryTake(out uiEvent, TimeSpan.FromSeconds(10)))
            {
                if (uiEvent.Item1 == eventId)
                {
                    return uiEvent.Item2;
                }
            }
            throw new TimeoutException("no UI event " + eventId);
        }

        public void WaitForRequests(byte serviceCode, int count)
        {
            // Stops quietly at the deadline. A shortfall shows in the caller's asserts, not here.
            var deadline = DateTime.Now.AddSeconds(10);
            while (RequestsOf(serviceCode).Count < count && DateTime.Now < deadline)
            {
                Thread.Sleep(10);
            }
        }

        public List<CipTransactionRequest> RequestsOf(byte serviceCode)
        {
            // Requests are added from the thread that sends them. The copy lets callers enumerate
            // without holding the lock.
            lock (Requests)
            {
                return Requests.Where(request => request.ServiceCode == serviceCode).ToList();
            }
        }

        /// <summary>Reads the common diagnosis data from the device, with the dynamic groups that follow it</summary>
        public XElement ReadCommonDiagnosisData()
        {
            // The events are awaited in this order; if 102 came first it would be dropped while
            // waiting for 107.
            Controller.RequestCommonDiagnosisData();
            WaitFor(107);
            WaitFor(102);
            return XElement.Parse(Controller.GetCommonDiagnosisData());
        }

        /// <summary>The value of the property grid's row of that name; fails unless there is just one</summary>
        public static string Row(XElement viewData, string name)
        {
            return viewData.Descendants("Parameter").Single(row => (string)row.Attribute("name") == name).Attribute("value").Value;
        }

        public string GetNlsString(string key)
        {
            // Texts stay as their keys, so asserts compare keys such as "UNIT_percent".
            return key;
        }

        public void OnUpdateUi(int eventId, string text)
        {
            _events.Add(Tuple.Create(eventId, text));
        }

        public string GetWatchDogAndHoldupTime()
        {
            return "250";
        }

        public CipTransactionResponse SendRequest(CipTransactionRequest request)
        {
            // A request is recorded only after the device has answered it.
            var response = Device.SendRequest(request);
            lock (Requests)
            {
                Requests.Add(request);
            }
            return response;
        }
    }
}
