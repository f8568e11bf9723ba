// Part of the stand-in Revit host: answers message boxes (printing them) and plays a script of UI
// steps on the forms the commands open, from a Windows Forms timer that ticks inside their modal
// loops. A modal form left open when the script has run out is cancelled.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Revit
{
	class UiDriver
	{
		readonly Queue<string> steps;
		readonly Timer timer = new Timer { Interval = 150 };
		readonly HashSet<Form> seen = new HashSet<Form>();
		DialogResult answer = DialogResult.None;
		int idleTicks;

		public UiDriver(string script)
		{
			steps = new Queue<string>(script.Split(';').Select(s => s.Trim()).Where(s => s.Length > 0));
			timer.Tick += delegate { Tick(); };
		}

		public void Start() { timer.Start(); }

		void Tick()
		{
			var forms = Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList();
			foreach (Form form in forms.Where(f => seen.Add(f) && !IsMessageBox(f)))
				Console.WriteLine("Form \"" + form.Text + "\" opened");
			Form messageBox = forms.FirstOrDefault(IsMessageBox);
			if (messageBox != null)
			{
				string text = (string)messageBox.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(messageBox);
				var buttons = (MessageBoxButtons)messageBox.GetType().GetField("msgbox_buttons", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(messageBox);
				DialogResult result = answer != DialogResult.None ? answer : buttons == MessageBoxButtons.YesNo || buttons == MessageBoxButtons.YesNoCancel ? DialogResult.Yes : DialogResult.OK;
				answer = DialogResult.None;
				Console.WriteLine("MessageBox \"" + messageBox.Text + "\": " + text + " -> " + result);
				messageBox.DialogResult = result;
				messageBox.Close();
				return;
			}
			Form top = forms.LastOrDefault(f => f.Modal);
			if (steps.Count == 0)
			{
				if (top != null && ++idleTicks > 10)
				{
					Console.WriteLine("Form \"" + top.Text + "\" cancelled");
					top.DialogResult = DialogResult.Cancel;
					top.Close();
					idleTicks = 0;
				}
				return;
			}
			if (top == null && !steps.Peek().StartsWith("answer"))
				return;
			idleTicks = 0;
			Run(steps.Dequeue(), top);
		}

		static bool IsMessageBox(Form form)
		{
			return form.GetType().Name == "MessageBoxForm";
		}

		void Run(string step, Form form)
		{
			string verb = step.Split(' ')[0];
			string rest = step.Substring(verb.Length).Trim();
			string name = rest.Split('=')[0].Trim();
			string value = rest.Contains("=") ? rest.Substring(rest.IndexOf('=') + 1).Trim() : "";
			Console.WriteLine("UI: " + step);
			try
			{
				switch (verb)
				{
					case "answer":
						answer = (DialogResult)Enum.Parse(typeof(DialogResult), rest);
						return;
					case "wait":
						return;
					case "close":
						form.DialogResult = DialogResult.Cancel;
						form.Close();
						return;
					case "dump":
						Dump(form);
						return;
				}
				Control control = form.Controls.Find(name, true).FirstOrDefault();
				if (control == null)
				{
					Console.WriteLine("UI: no control " + name);
					return;
				}
				switch (verb)
				{
					case "click":
						// After this tick returns: a form the click opens runs its own loop, in which
						// the timer has to tick again.
						form.BeginInvoke((Action)delegate
						{
							if (control is Button) ((Button)control).PerformClick();
							else control.GetType().GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
						});
						break;
					case "check":
						((CheckBox)control).Checked = !((CheckBox)control).Checked;
						break;
					case "select":
						Select(control, value);
						break;
					case "set":
						Set(control, value);
						break;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("UI: " + step + " failed: " + (e.InnerException ?? e).Message);
			}
		}

		static void Select(Control control, string value)
		{
			if (control is ListView)
			{
				var list = (ListView)control;
				foreach (ListViewItem item in list.Items)
					item.Selected = item.Text == value;
			}
			else if (control is ListBox)
				((ListBox)control).SelectedIndex = ((ListBox)control).FindStringExact(value);
			else if (control is ComboBox)
				((ComboBox)control).SelectedIndex = ((ComboBox)control).FindStringExact(value);
			else if (control is TabControl)
				((TabControl)control).SelectedTab = ((TabControl)control).TabPages.Cast<TabPage>().First(p => p.Text == value);
			else if (control is TreeView)
				((TreeView)control).SelectedNode = Nodes(((TreeView)control).Nodes).First(n => n.Text == value);
		}

		static IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes)
		{
			foreach (TreeNode node in nodes)
			{
				yield return node;
				foreach (TreeNode child in Nodes(node.Nodes))
					yield return child;
			}
		}

		static void Set(Control control, string value)
		{
			if (control is NumericUpDown)
				((NumericUpDown)control).Value = decimal.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
			else if (control is TrackBar)
				((TrackBar)control).Value = int.Parse(value);
			else if (control is CheckBox)
				((CheckBox)control).Checked = bool.Parse(value);
			else if (control is ComboBox && ((ComboBox)control).DropDownStyle == ComboBoxStyle.DropDownList)
				Select(control, value);
			else
			{
				PropertyInfo valueProperty = control.GetType().GetProperty("Value");
				if (valueProperty != null && valueProperty.CanWrite)
					valueProperty.SetValue(control, Convert.ChangeType(value, valueProperty.PropertyType, System.Globalization.CultureInfo.InvariantCulture));
				else
					control.Text = value;
			}
		}

		static void Dump(Control parent)
		{
			foreach (Control control in parent.Controls)
			{
				if (!string.IsNullOrEmpty(control.Name) && control.Visible)
				{
					string value = control.Text;
					if (control is ListBox)
						value = string.Join(" | ", ((ListBox)control).Items.Cast<object>());
					else if (control is ListView)
						value = string.Join(" | ", ((ListView)control).Items.Cast<ListViewItem>().Select(i => i.Text));
					else if (control is TreeView)
						value = string.Join(" | ", Nodes(((TreeView)control).Nodes).Select(n => n.Text));
					else if (control is CheckBox)
						value = ((CheckBox)control).Checked.ToString();
					else if (control is NumericUpDown)
						value = ((NumericUpDown)control).Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
					else if (control.GetType().GetProperty("Value") != null && !(control is DateTimePicker))
						value = Convert.ToString(control.GetType().GetProperty("Value").GetValue(control), System.Globalization.CultureInfo.InvariantCulture);
					Console.WriteLine("  " + control.Name + " = " + value);
				}
				Dump(control);
			}
		}
	}
}
