using System;

namespace DalvaLor.Apps.ButtonIt.ProjectClasses
{
	/// <summary>
	/// Setting to determine how the project should be exported to HTML.
	/// </summary>
    [Serializable]
	public enum HtmlExportType
	{
		/// <summary>
		/// Table uses a grid and refuses overlapping buttons; Layers allows them.
		/// </summary>
		Layers, Table
	}
}
