using System;
using System.Windows.Forms;

namespace ZALTERO.GUI
{
	/// <summary>
	/// One option of an analysis: its full name ("HWE.RGSeed"), value and description, and the
	/// dialog control it is bound to.
	/// </summary>
	public abstract class OptionItem
	{
		protected string name;
		protected object value;
		protected string description;
		protected Control control;

		protected OptionItem(string name, object value, string description)
		{
			this.name = name;
			this.value = value;
			this.description = description;
		}

		#region Properties
		public string Name
		{
			get { return name; }
		}

		public virtual object Value
		{
			get { return value; }
			set { this.value = value; }
		}

		/// <summary>
		/// Shown as the tooltip of the bound control.
		/// </summary>
		public string Description
		{
			get { return description; }
		}

		/// <summary>
		/// The bound control, or null.
		/// </summary>
		public Control Control
		{
			get { return control; }
		}
		#endregion

		/// <summary>
		/// Binds the control when its kind fits the option; returns false otherwise.
		/// </summary>
		public bool Bind(Control control)
		{
			if(!Fits(control))
				return false;
			this.control = control;
			return true;
		}

		protected abstract bool Fits(Control control);

		/// <summary>
		/// Shows the value in the bound control.
		/// </summary>
		public abstract void Fetch();

		/// <summary>
		/// Reads the value from the bound control; returns an error message when it is not valid.
		/// </summary>
		public abstract string Update();

		public override string ToString()
		{
			return name + "=" + value;
		}
	}

	#region BoolOption
	/// <summary>
	/// A yes/no option, bound to a CheckBox (which shows the option's text) or a RadioButton.
	/// </summary>
	public class BoolOption : OptionItem
	{
		private string text;

		public BoolOption(string name, bool value, string text, string description) : base(name, value, description)
		{
			this.text = text;
		}

		protected override bool Fits(Control control)
		{
			if(control is CheckBox)
				control.Text = text;
			return control is CheckBox || control is RadioButton;
		}

		public override void Fetch()
		{
			bool b = Convert.ToBoolean(value);
			if(control is CheckBox)
				((CheckBox)control).Checked = b;
			else
				((RadioButton)control).Checked = b;
		}

		public override string Update()
		{
			value = control is CheckBox ? ((CheckBox)control).Checked : ((RadioButton)control).Checked;
			return null;
		}
	}
	#endregion

	#region NumericOption
	/// <summary>
	/// A number between a minimum and a maximum, shown with a given number of decimals in a JNumericBox.
	/// </summary>
	public class NumericOption : OptionItem
	{
		private int precision;
		private double min, max;

		public NumericOption(string name, int precision, double value, double min, double max, string description)
			: base(name, value, description)
		{
			this.precision = precision;
			this.min = min;
			this.max = max;
		}

		protected override bool Fits(Control control)
		{
			JNumericBox box = control as JNumericBox;
			if(box == null)
				return false;
			box.Precision = precision;
			box.Minimum = min;
			box.Maximum = max;
			return true;
		}

		public override void Fetch()
		{
			((JNumericBox)control).Value = Convert.ToDouble(value);
		}

		public override string Update()
		{
			double d = ((JNumericBox)control).Value;
			if(double.IsNaN(d) || d < min || d > max)
				return "\"" + ((JNumericBox)control).Text + "\" is not valid for " + name + ": a number from " + min + " to " + max + " is expected.";
			value = d;
			return null;
		}
	}
	#endregion

	#region StringOption
	/// <summary>
	/// A text, bound to a TextBox.
	/// </summary>
	public class StringOption : OptionItem
	{
		public StringOption(string name, string value, string description) : base(name, value, description)
		{
		}

		protected override bool Fits(Control control)
		{
			return control is TextBox;
		}

		public override void Fetch()
		{
			control.Text = Convert.ToString(value);
		}

		public override string Update()
		{
			value = control.Text;
			return null;
		}
	}
	#endregion

	#region TypeOption
	/// <summary>
	/// One choice out of a list, bound to a ComboBox that the binding fills with the choices.
	/// </summary>
	public class TypeOption : OptionItem
	{
		private string[] types;

		public TypeOption(string name, string value, string[] types, string description) : base(name, value, description)
		{
			this.types = types;
		}

		/// <summary>
		/// Index of the chosen value in the list, -1 if it is not in the list.
		/// </summary>
		public int SelectedIndex
		{
			get { return Array.IndexOf(types, Convert.ToString(value)); }
		}

		protected override bool Fits(Control control)
		{
			ComboBox box = control as ComboBox;
			if(box == null)
				return false;
			box.Items.Clear();
			box.Items.AddRange(types);
			return true;
		}

		public override void Fetch()
		{
			((ComboBox)control).SelectedIndex = SelectedIndex;
		}

		public override string Update()
		{
			ComboBox box = (ComboBox)control;
			if(box.SelectedIndex >= 0)
				value = types[box.SelectedIndex];
			return null;
		}
	}
	#endregion

	#region ListOption
	/// <summary>
	/// Several choices out of a list, bound to a CheckedListBox; the value is a string[].
	/// </summary>
	public class ListOption : OptionItem
	{
		private string[] items;

		public ListOption(string name, string[] items, string[] selected, string description) : base(name, selected, description)
		{
			this.items = items;
		}

		protected override bool Fits(Control control)
		{
			CheckedListBox box = control as CheckedListBox;
			if(box == null)
				return false;
			box.Items.Clear();
			box.Items.AddRange(items);
			return true;
		}

		public override void Fetch()
		{
			CheckedListBox box = (CheckedListBox)control;
			string[] selected = (string[])value;
			for(int i = 0; i < items.Length; i++)
				box.SetItemChecked(i, Array.IndexOf(selected, items[i]) >= 0);
		}

		public override string Update()
		{
			CheckedListBox box = (CheckedListBox)control;
			string[] selected = new string[box.CheckedItems.Count];
			box.CheckedItems.CopyTo(selected, 0);
			value = selected;
			return null;
		}
	}
	#endregion
}
