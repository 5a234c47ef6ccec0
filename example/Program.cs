// The start: does the host's part for the diagnosis model, as the DTM inside an FDT frame would.
// Usage: Example <device data file> [user role]; then one DiagnosisController method a line, with its arguments.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using DeviceStandIn;
using MELSALIO.FXM.CipCommunication;
using MELSALIO.FXM.DiagnosisModel;
using MELSALIO.FXM.Interop.Interfaces;

var device = new FxmDevice();
device.Load(File.ReadLines(args[0]));
var host = new Host(args.Length > 1 ? args[1] : null);
var controller = new DiagnosisController();
controller.Initialize(host, host, new CipCommunicationHandler(device), host, host, host);

string line;
while ((line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
    {
        continue;
    }
    var method = typeof(DiagnosisController).GetMethod(words[0]);
    var parameters = method?.GetParameters();
    // Initialize is refused so that a line cannot rewire the controller, and the words after the
    // name must match the parameter count.
    if (method == null || words[0] == nameof(DiagnosisController.Initialize) || parameters.Length != words.Length - 1)
    {
        Console.WriteLine("cannot call: " + line);
        continue;
    }
    try
    {
        // Select is lazy, so a conversion error is raised by ToArray below, inside the try.
        var arguments = parameters.Select((parameter, i) => Convert.ChangeType(words[i + 1], parameter.ParameterType, CultureInfo.InvariantCulture));
        var result = method.Invoke(controller, arguments.ToArray());
        Console.WriteLine(method.ReturnType == typeof(void) ? "done: " + words[0] : result);
    }
    catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
    {
        Console.WriteLine("cannot call: " + line);
    }
    catch (TargetInvocationException e)
    {
        Console.WriteLine("failed: " + line + ": " + e.InnerException.Message);
    }
}

/// <summary>The caller's interfaces in their plainest form</summary>
class Host : ILanguageSupport, IUiUpdateService, IDtmInfoProvider, IConfigurationDataProvider, IUnityEventLogger
{
    /// <summary>
    /// Without a second argument the role name is null, which UserRoleProvider turns into Observer.
    /// </summary>
    public Host(string userRoleName)
    {
        UserRoleName = userRoleName;
    }

    public string UserRoleName { get; }

    public string GetNlsString(string key) => key;

    public void OnUpdateUi(int eventId, string text) => Console.WriteLine("event " + eventId + ": " + text);

    public string GetWatchDogAndHoldupTime() => "250";
}
