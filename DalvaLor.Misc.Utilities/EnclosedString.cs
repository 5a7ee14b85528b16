namespace DalvaLor.Misc.Utilities
{
	using System;

	using DalvaLor.IO.SerializationUtils;

	/// <summary>
	/// A string held in an object, so that it can be edited in place in a collection.
	/// </summary>
	[Serializable]
	[Versionable]
	public class EnclosedString
	{
		private string str;

		public EnclosedString(string str)
		{
			this.str = str;
		}

		public string Str
		{
			get
			{
				return str;
			}
			set
			{
				str = value;
			}
		}

		public override string ToString()
		{
			return str;
		}
	}
}
