// Stand-in for System.Runtime.InteropServices.RegistrationServices, whose COM registration Mono
// does not implement (it throws NotImplementedException). It writes and removes the registry keys
// of COM registration itself: for each public, COM-visible class with a public default constructor,
// HKEY_CLASSES_ROOT\CLSID\{guid}\InprocServer32 and HKEY_CLASSES_ROOT\<ProgId>\CLSID.
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;

public class RegistrationServices : System.Runtime.InteropServices.RegistrationServices
{
	public override bool RegisterAssembly(Assembly assembly, AssemblyRegistrationFlags flags)
	{
		bool found = false;
		foreach(Type type in assembly.GetExportedTypes())
		{
			if(IsComClass(type) == false)
				continue;
			found = true;
			string clsid = type.GUID.ToString("B").ToUpper();
			using(RegistryKey server = Registry.ClassesRoot.CreateSubKey(@"CLSID\" + clsid + @"\InprocServer32"))
			{
				server.SetValue("", "mscoree.dll");
				server.SetValue("Class", type.FullName);
				server.SetValue("Assembly", assembly.FullName);
				server.SetValue("RuntimeVersion", assembly.ImageRuntimeVersion);
				if((flags & AssemblyRegistrationFlags.SetCodeBase) != 0)
					server.SetValue("CodeBase", assembly.CodeBase);
			}
			using(RegistryKey progIdKey = Registry.ClassesRoot.CreateSubKey(ProgId(type) + @"\CLSID"))
			{
				progIdKey.SetValue("", clsid);
			}
		}
		return found;
	}

	public override bool UnregisterAssembly(Assembly assembly)
	{
		bool found = false;
		foreach(Type type in assembly.GetExportedTypes())
		{
			if(IsComClass(type) == false)
				continue;
			found = true;
			Registry.ClassesRoot.DeleteSubKeyTree(@"CLSID\" + type.GUID.ToString("B").ToUpper(), false);
			Registry.ClassesRoot.DeleteSubKeyTree(ProgId(type), false);
		}
		return found;
	}

	/// <summary>
	/// ComVisible is read from the class, else from its assembly; a class is visible when neither
	/// says. Mono gives an empty GUID to a class without a Guid attribute, and such a class is
	/// passed over.
	/// </summary>
	private static bool IsComClass(Type type)
	{
		ComVisibleAttribute visible = (ComVisibleAttribute) Attribute.GetCustomAttribute(type, typeof(ComVisibleAttribute), false)
			?? (ComVisibleAttribute) Attribute.GetCustomAttribute(type.Assembly, typeof(ComVisibleAttribute));
		return type.IsClass && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null
			&& (visible == null || visible.Value) && type.GUID != Guid.Empty;
	}

	private static string ProgId(Type type)
	{
		ProgIdAttribute progId = (ProgIdAttribute) Attribute.GetCustomAttribute(type, typeof(ProgIdAttribute));
		return progId != null ? progId.Value : type.FullName;
	}
}
