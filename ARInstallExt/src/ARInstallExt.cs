using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;

internal partial class Module
{
	public static unsafe void GetProgramFilesFolder(sbyte* path)
	{
		// The numbers passed select which system folder is returned; the buffer must hold a full
		// path.
		GetSpecialFilesFolder(path, 38);
	}

	public static unsafe void GetCommonFilesFolder(sbyte* path)
	{
		GetSpecialFilesFolder(path, 43);
	}
}

namespace ARInstallExt
{
	/// <summary>
	/// Summary description for ARInstaller.
	/// </summary>
	[RunInstaller(true)]
	public partial class ARInstaller : System.Configuration.Install.Installer
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ARInstaller()
		
		{
			// This call is required by the Designer.
			InitializeComponent();
		}

		/// <summary>
		/// The base commit must finish before the cache build runs, so it sees the completed
		/// install.
		/// </summary>
		public override void Commit(IDictionary savedState)
		{
			base.Commit (savedState);

			//	The installer is complete, build the GAC if required
			GACBuildProvider(true);
		}

		public void RegisterAssembly(string path)
		{
			Assembly asm = null;

			if (File.Exists(path))
			{
				RegistrationServices regSrv = new RegistrationServices();
				try
				{
					// A file that cannot be loaded as an assembly ends registration quietly rather
					// than failing the install.
					asm = Assembly.LoadFile(path);
				}
				catch (Exception)
				{
					return;
				}

				// SetCodeBase records the file's path, so the assembly need not be in the global
				// cache to be found.
				if (asm != null)
					regSrv.RegisterAssembly(asm, AssemblyRegistrationFlags.SetCodeBase);

			}


		}
		public void UnregisterAssembly(string path)
		{			
			Assembly	asm = null;

			if (File.Exists(path))
			{
				RegistrationServices regSrv = new RegistrationServices();
				try
				{
					asm = Assembly.LoadFile(path);
				}
				
				catch (Exception)
				{
					return;
				}

				if (asm != null)
					regSrv.UnregisterAssembly(asm);
			}
		}

		/// <summary>
		/// Any failure, such as a locked or unreadable file, is swallowed, leaving the file as it
		/// was unless the rewrite had already begun.
		/// </summary>
		public void ModifyVSDIR(string fileName, string oldGuid, string newGuid)
		{
			try
			{
				if (File.Exists(fileName))
				{
					StreamReader  sr	= new StreamReader(fileName);
					if (sr != null)
					{
						string content 		= sr.ReadToEnd();
						// The whole file is read and closed before rewriting, so every line is
						// kept when the file is recreated.
						sr.Close();  // we're done with our reader, close the file

						if (content != null)
						{
							content = content.Replace(oldGuid, newGuid);
							if (content != null)
							{
								StreamWriter sw	= File.CreateText(fileName);
								if (sw != null)
								{
									sw.Write(content);
									sw.Close();
								}
							}

						}


					}

				}

			}
			catch (Exception)
			{

			}

		}



		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}

}
