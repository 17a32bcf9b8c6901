using System;
using System.Collections;
using System.Windows.Forms;
using ZALTERO.Collections;

namespace ZALTERO.GUI
{
	/// <summary>
	/// The options of the analyses, kept by full key ("HWE.RGSeed" etc.). Each option can be bound
	/// to the dialog control named after it: a control XX_Name binds to the option "prefix.Name".
	/// Enumerates DictionaryEntry of full key and OptionItem, sorted by key.
	/// </summary>
	public class Options : SortedList
	{
		#region Items
		/// <summary>
		/// The option of a full key, or null if there is none.
		/// </summary>
		public OptionItem this[string key]
		{
			get { return (OptionItem)base[key]; }
		}

		public void Add(OptionItem item)
		{
			base.Add(item.Name, item);
		}

		public void AddRange(OptionItem[] items)
		{
			foreach(OptionItem item in items)
				Add(item);
		}
		#endregion

		#region Values
		/// <summary>
		/// The values of the options under a prefix, keyed by the rest of their names: "HWE.RGSeed"
		/// becomes "RGSeed" for the prefix "HWE". A new dictionary is made on each call.
		/// </summary>
		public Dictionary GetDictionary(string prefix)
		{
			Dictionary dic = new Dictionary();
			string head = prefix + ".";
			foreach(DictionaryEntry de in this)
			{
				string key = (string)de.Key;
				if(key.StartsWith(head))
					dic.Add(key.Substring(head.Length), ((OptionItem)de.Value).Value);
			}
			return dic;
		}

		public bool GetBool(string key)
		{
			return Convert.ToBoolean(this[key].Value);
		}

		public int GetInt(string key)
		{
			return Convert.ToInt32(this[key].Value);
		}

		public string GetString(string key)
		{
			return Convert.ToString(this[key].Value);
		}
		#endregion

		#region Binding
		/// <summary>
		/// Binds each control whose name is "XX_Name" (a prefix of two or three letters) to the option
		/// "prefix.Name", when the kind of the control fits the option, and shows the option's value
		/// in it.
		/// </summary>
		public void Bind(string prefix, Control[] controls)
		{
			foreach(Control control in controls)
			{
				string name = control.Name;
				int sep = name == null ? -1 : name.IndexOf('_');
				if(sep < 2 || sep > 3)
					continue;
				OptionItem item = this[prefix + "." + name.Substring(sep + 1)];
				if(item != null && item.Bind(control))
					item.Fetch();
			}
		}

		/// <summary>
		/// Puts the value of every bound option into its control.
		/// </summary>
		public void Fetch()
		{
			foreach(OptionItem item in Values)
				if(item.Control != null)
					item.Fetch();
		}

		/// <summary>
		/// Reads every bound control back into its option. A value that is not valid is reported, its
		/// control gets the focus, and false is returned.
		/// </summary>
		public bool Update()
		{
			foreach(OptionItem item in Values)
			{
				if(item.Control == null || item.Control.IsDisposed)
					continue;
				string error = item.Update();
				if(error != null)
				{
					MessageBox.Show(error, "Invalid option", MessageBoxButtons.OK, MessageBoxIcon.Error);
					item.Control.Focus();
					return false;
				}
			}
			return true;
		}
		#endregion
	}
}
