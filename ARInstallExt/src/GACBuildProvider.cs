using System;
using System.EnterpriseServices.Internal;
using System.IO;

namespace ARInstallExt
{
	public partial class ARInstaller
	{
		/// <summary>
		/// Puts every assembly of the installed version 2.0 folder under Common Files into the
		/// global assembly cache, or takes it out when install is false.
		/// </summary>
		public unsafe void GACBuildProvider(bool install)
		{
			sbyte* path = stackalloc sbyte[260];
			Module.GetCommonFilesFolder(path);
			string assembliesFolder = new string(path) + @"\Data Dynamics\ActiveReports for .NET 2.0";
			if(Directory.Exists(assembliesFolder) == false)
			{
				return;
			}

			Publish publish = new Publish();
			foreach(string assembly in Directory.GetFiles(assembliesFolder, "*.dll"))
			{
				if(install)
					publish.GacInstall(assembly);
				else
					publish.GacRemove(assembly);
			}
		}
	}
}
