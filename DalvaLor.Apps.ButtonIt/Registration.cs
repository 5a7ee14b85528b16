using System;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using DalvaLor.GUI.GenericControls.Dialogs;
using DalvaLor.Misc.Utilities;

namespace DalvaLor.Apps.ButtonIt
{
	/// <summary>
	/// Checks registration keys: a key is valid for a name when it is the salted hash of that
	/// name, written as four groups of four hex digits.
	/// </summary>
	public class BasicKeySystem
	{
		private string salt;

		public BasicKeySystem(string salt)
		{
			this.salt = salt;
		}

		public bool IsValid(string name, string key)
		{
			if (name == null || key == null || name.Trim().Length == 0)
			{
				return false;
			}
			byte[] hash = new SHA1Managed().ComputeHash(Encoding.UTF8.GetBytes(salt + name.Trim().ToUpper()));
			StringBuilder expected = new StringBuilder();
			for (int i = 0; i < 8; i++)
			{
				if (i > 0 && i % 2 == 0)
				{
					expected.Append('-');
				}
				expected.Append(hash[i].ToString("X2"));
			}
			return String.Compare(expected.ToString(), key.Trim(), true) == 0;
		}
	}

	/// <summary>
	/// Whether this copy is registered: the name and key the user entered, kept in the
	/// application settings, are checked on every start.
	/// </summary>
	public class Registration
	{
		private BasicKeySystem keySystem;
		private bool unlocked;

		public Registration(BasicKeySystem keySystem)
		{
			this.keySystem = keySystem;
			unlocked = keySystem.IsValid(AppSettings.Instance.GetStr("registrationName", ""), AppSettings.Instance.GetStr("registrationKey", ""));
		}

		public bool IsUnlocked
		{
			get { return unlocked; }
		}

		/// <summary>
		/// Asks for the name and key; a valid pair unlocks the program and is kept.
		/// </summary>
		public void AttemptUnlock()
		{
			string name = StringPrompt.Show("", "Register Button It!", "Registered name:");
			if (name == null)
			{
				return;
			}
			string key = StringPrompt.Show("", "Register Button It!", "Registration key:");
			if (key == null)
			{
				return;
			}
			if (keySystem.IsValid(name, key))
			{
				unlocked = true;
				AppSettings.Instance.Set("registrationName", name);
				AppSettings.Instance.Set("registrationKey", key);
				MessageBox.Show("Thank you for registering Button It!", "Registered");
			}
			else
			{
				MessageBox.Show("That key is not valid for that name.", "Not registered");
			}
		}
	}
}
