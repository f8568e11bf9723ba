// Stand-in for Revit, the host program: opens a model file, loads a ribbon panel assembly, runs
// its OnStartup, prints the panel and its buttons, and clicks a button by name (availability
// class first, then the command's Execute on the open document), then saves the model.
// Message boxes are printed and answered; forms are driven by a small script of UI steps.
//
//   Revit.exe <model.xml> <panel.dll> [<button name>] [--ui "step; step; ..."]
//   steps: set <control>=<value> | select <control>=<item> | click <control> | check <control>
//          | dump | answer <OK|Yes|No|Cancel> | close | wait
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Revit
{
	static class Program
	{
		[STAThread]
		static int Main(string[] args)
		{
			var positional = args.TakeWhile(a => a != "--ui").ToArray();
			int ui = Array.IndexOf(args, "--ui");
			if (positional.Length < 2)
			{
				Console.WriteLine("usage: Revit.exe <model.xml> <panel.dll> [<button name>] [--ui \"steps\"]");
				return 2;
			}
			var driver = new UiDriver(ui >= 0 && ui + 1 < args.Length ? args[ui + 1] : "");
			driver.Start();
			Document document = Document.Open(positional[0]);
			Console.WriteLine("Model: " + document.Title + (document.IsFamilyDocument ? " (family document)" : " (project document)"));

			var application = new UIControlledApplication();
			string panelPath = Path.GetFullPath(positional[1]);
			Assembly panelAssembly = Assembly.LoadFrom(panelPath);
			Type appType = panelAssembly.GetTypes().First(t => typeof(IExternalApplication).IsAssignableFrom(t) && !t.IsAbstract);
			var app = (IExternalApplication)Activator.CreateInstance(appType);
			Result startup = app.OnStartup(application);
			Console.WriteLine(appType.FullName + ".OnStartup: " + startup);
			foreach (RibbonPanel panel in application.Panels)
			{
				Console.WriteLine("Ribbon panel \"" + panel.Name + "\"");
				foreach (RibbonItem item in panel.Items)
					Print(item as PushButton);
			}
			if (startup != Result.Succeeded || positional.Length < 3)
				return startup == Result.Succeeded ? 0 : 1;

			PushButton button = application.Panels.SelectMany(p => p.Items).OfType<PushButton>().FirstOrDefault(b => b.Name == positional[2]);
			if (button == null)
			{
				Console.WriteLine("No button \"" + positional[2] + "\"");
				return 2;
			}
			var uiDocument = new UIDocument(document);
			var uiApplication = new UIApplication(uiDocument);
			Result result = Click(button, uiApplication, driver);
			// Commands run in an automatic transaction: only a Succeeded result keeps their changes.
			if (result == Result.Succeeded)
			{
				document.Save();
				Console.WriteLine("Model saved");
			}
			else
				Console.WriteLine("Model not changed");
			return result == Result.Failed ? 1 : 0;
		}

		static void Print(PushButton button)
		{
			if (button == null)
			{
				Console.WriteLine("  ----");
				return;
			}
			Console.WriteLine("  Button \"" + button.Name + "\": " + Path.GetFileName(HostPath(button.AssemblyName)) + " " + button.ClassName);
			Console.WriteLine("    tooltip: " + button.ToolTip);
			if (button.AvailabilityClassName != null)
				Console.WriteLine("    availability: " + button.AvailabilityClassName);
			Console.WriteLine("    icon: " + Icon(button.LargeImage) + (button.Image == button.LargeImage ? " (large and small)" : ", small " + Icon(button.Image)));
		}

		static string Icon(System.Windows.Media.ImageSource image)
		{
			var bitmap = image as BitmapImage;
			if (bitmap == null)
				return "none";
			string path = HostPath(bitmap.UriSource.LocalPath);
			return Path.GetFileName(path) + (File.Exists(path) ? "" : " (missing)");
		}

		static string HostPath(string path)
		{
			return Path.DirectorySeparatorChar == '/' ? path.Replace('\\', '/') : path;
		}

		static Result Click(PushButton button, UIApplication uiApplication, UiDriver driver)
		{
			string assemblyPath = HostPath(button.AssemblyName);
			Console.WriteLine("Click \"" + button.Name + "\"");
			if (!File.Exists(assemblyPath))
			{
				Console.WriteLine("Command assembly not found: " + Path.GetFileName(assemblyPath));
				return Result.Failed;
			}
			Assembly commands = Assembly.LoadFrom(assemblyPath);
			if (button.AvailabilityClassName != null)
			{
				var availability = (IExternalCommandAvailability)Activator.CreateInstance(commands.GetType(button.AvailabilityClassName, true));
				if (!availability.IsCommandAvailable(uiApplication, new CategorySet()))
				{
					Console.WriteLine("Button \"" + button.Name + "\" is off in this document");
					return Result.Cancelled;
				}
			}
			var command = (IExternalCommand)Activator.CreateInstance(commands.GetType(button.ClassName, true));
			string message = "";
			var elements = new ElementSet();
			// Revit's UI thread: asynchronous completions (downloads) come back to it.
			// Mono keeps a connection taken until its response stream is closed, where .NET frees it
			// once the body has been read; the add-ins read their downloads without closing them.
			System.Net.ServicePointManager.DefaultConnectionLimit = 1000;
			System.Threading.SynchronizationContext.SetSynchronizationContext(new System.Windows.Forms.WindowsFormsSynchronizationContext());
			Result result = command.Execute(new ExternalCommandData(uiApplication), ref message, elements);
			Console.WriteLine("Result: " + result + (string.IsNullOrEmpty(message) ? "" : ", message: " + message));
			return result;
		}
	}
}
