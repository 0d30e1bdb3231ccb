// The host's part: starts stubs/Server on a free loopback port, points the app at it, launches the
// app through the Android stand-in and prints the screen after each command read from standard input.
using Android.Host;
using ValmeRio.Server;

// Drives the app from a plain-text script. The backend's URL goes into VALMERIO_API_URL, the
// device gets its starting fix and searchable places, and then each line of standard input becomes
// one command. Blank lines and lines starting with # are skipped, and "quit" or end of input ends
// the loop. Exceptions from Commands.Run are printed after "!" so that one bad command does not
// end the session. Shutdown stops the host first and the server after it.
var url = await BackendServer.StartAsync();
// Set before Host.Launch, so the value is already in the process environment when the app starts.
Environment.SetEnvironmentVariable("VALMERIO_API_URL", url);
Host.Launch(typeof(ValmeRio.Droid.ElbeZaDroidApp).Assembly, AppContext.BaseDirectory);
// The device starts with a fix in Sydney's CBD, where the seeded car parks are.
Device.SetLocation(-33.8688, 151.2093);
// Places the Places library suggests when the user searches for a place.
Device.AddPlace("Town Hall, George Street, Sydney", -33.8732, 151.2061);
Device.AddPlace("Circular Quay, Sydney", -33.8610, 151.2108);
Device.AddPlace("Parramatta Station, Parramatta", -33.8173, 151.0035);
Console.WriteLine(Host.Screen());

string line;
while ((line = Console.ReadLine()) != null)
{
    var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0 || words[0].StartsWith('#'))
    {
        continue;
    }
    if (words[0] == "quit")
    {
        break;
    }
    try
    {
        Commands.Run(words);
    }
    catch (Exception e)
    {
        // GetBaseException reaches the innermost cause, so a failure inside Confirm's .Result
        // shows the HTTP error rather than the wrapping AggregateException's message.
        Console.WriteLine($"! {e.GetBaseException().Message}");
    }
    // Echoed after the command has run, so anything a command prints itself (help, mail, confirm)
    // appears above its echo line.
    Console.WriteLine($"> {line}");
    Console.WriteLine(Host.Screen());
}
Host.Stop();
await BackendServer.StopAsync();

static class Commands
{
    public const string Help = @"Commands (ids are the names in the app's Resource.Id):
  tap ID [ROW]          tap a view, or row ROW of a list/grid/spinner
  type ID TEXT          type TEXT into a text field
  check ID on|off       set a switch or check box
  select ID ROW         select row ROW of a spinner/list/grid
  back                  the back key
  menu ID               a toolbar menu item (home = the up button)
  ok | cancel           answer the dialog on top
  notification N        tap posted notification N (0 = first)
  location LAT LNG      a location fix
  place LAT LNG NAME    a place the Places library finds (NAME: ""Primary, secondary"")
  beacons [UUID:MAJOR:MINOR:RSSI ...]   beacons in range (none = nothing in range)
  geofence ID enter|exit                a geofence transition (the ID may hold spaces)
  calendar LAT LNG MINUTES TITLE        a calendar event starting in MINUTES, one hour long
  push FROM [KEY=VALUE ...]             a push message
  bluetooth on|off, data on|off         radios
  facebook ID FIRST LAST EMAIL [TOKEN]  the profile the next Facebook log-in answers with
  mail                  the newest e-mail the server sent
  confirm               open the link in that e-mail
  boot                  the device boots
  wait SECONDS          time passes
  help, quit";

    public static void Run(string[] w)
    {
        // Row gives -1 when the argument is missing, so "tap save" taps the view itself and "tap
        // list 3" taps row 3; a non-number throws FormatException. On treats only "on" and "enter"
        // as true, so any other word, "yes" included, means off or exit.
        int Row(int i) => w.Length > i ? int.Parse(w[i]) : -1;
        bool On(int i) => w[i] == "on" || w[i] == "enter";
        switch (w[0])
        {
            case "tap": Host.Tap(w[1], Row(2)); break;
            // The words after the id are rejoined with single spaces, and the input line was split
            // with empty entries removed, so "type name Ann  Lee" types "Ann Lee".
            case "type": Host.Type(w[1], string.Join(' ', w.Skip(2))); break;
            case "check": Host.Check(w[1], On(2)); break;
            case "select": Host.Select(w[1], Row(2)); break;
            case "back": Host.Back(); break;
            case "menu": Host.MenuItem(w[1]); break;
            case "ok": Host.Answer(true); break;
            case "cancel": Host.Answer(false); break;
            case "notification": Host.TapNotification(Row(1)); break;
            case "location": Device.SetLocation(double.Parse(w[1]), double.Parse(w[2])); break;
            case "place": Device.AddPlace(string.Join(' ', w.Skip(3)), double.Parse(w[1]), double.Parse(w[2])); break;
            case "beacons":
                // Each argument is UUID:MAJOR:MINOR:RSSI, so "U:1:2:-60" becomes ("U", 1, 2, -60);
                // with no arguments an empty array is passed.
                Device.Beacons(w.Skip(1).Select(b => b.Split(':'))
                    .Select(p => (p[0], int.Parse(p[1]), int.Parse(p[2]), int.Parse(p[3]))).ToArray());
                break;
            // The last word is the transition and every word between it and the command is the id:
            // "geofence Town Hall exit" gives id "Town Hall" and false.
            case "geofence": Device.GeofenceTransition(string.Join(' ', w[1..^1]), On(w.Length - 1)); break;
            case "calendar":
                var start = DateTime.Now.AddMinutes(double.Parse(w[3]));
                var title = string.Join(' ', w.Skip(4));
                Device.AddCalendarEvent(title, title, double.Parse(w[1]), double.Parse(w[2]), start, start.AddHours(1));
                break;
            case "push":
                // Each pair splits only at its first '=', so "link=a=b" gives key link and value
                // "a=b", and a bare KEY gets an empty value; ToDictionary throws if a key repeats.
                Device.Push(w[1], w.Skip(2).Select(p => p.Split('=', 2)).ToDictionary(p => p[0], p => p.Length > 1 ? p[1] : ""));
                break;
            case "bluetooth": Device.SetBluetooth(On(1)); break;
            case "data": Device.SetDataConnection(On(1)); break;
            case "facebook": Device.FacebookProfile = new FacebookProfile(w[1], w[2], w[3], w[4], w.ElementAtOrDefault(5)); break;
            case "mail": Console.WriteLine(BackendServer.State.Outbox.LastOrDefault()?.Body); break;
            case "confirm": Confirm(); break;
            case "boot": Device.Boot(); break;
            case "wait": Host.Wait(double.Parse(w[1])); break;
            case "help": Console.WriteLine(Help); break;
            default: throw new ArgumentException($"unknown command {w[0]} (help lists them)");
        }
    }

    static void Confirm()
    {
        // Takes the last word beginning with "http" in the newest e-mail; Last throws
        // InvalidOperationException when there is no e-mail or no such word.
        var link = BackendServer.State.Outbox.Last().Body.Split(' ', '\n').Last(s => s.StartsWith("http"));
        Console.WriteLine(new HttpClient().GetStringAsync(link).Result);
    }
}
