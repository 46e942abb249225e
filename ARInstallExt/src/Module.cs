using System;
using System.Runtime.InteropServices;
using System.Text;

internal partial class Module
{
	/// <summary>
	/// Writes the shell's folder for the CSIDL into the caller's buffer of MAX_PATH (260) sbyte as
	/// a NUL-terminated ANSI string, which is empty when the shell has no such folder.
	/// </summary>
	private static unsafe void GetSpecialFilesFolder(sbyte* path, int folder)
	{
		string specialFolder = string.Empty;
		IntPtr itemIDList = IntPtr.Zero;
		Win32API.IMalloc memoryAllocator = null;
		if(Win32API.Shell32.SHGetMalloc(ref memoryAllocator) >= 0 &&
			Win32API.Shell32.SHGetSpecialFolderLocation(IntPtr.Zero, folder, ref itemIDList) >= 0)
		{
			StringBuilder buffer = new StringBuilder(260);
			if(Win32API.Shell32.SHGetPathFromIDList(itemIDList, buffer) != 0)
			{
				specialFolder = buffer.ToString();
			}
			memoryAllocator.Free(itemIDList);
		}
		byte[] ansi = Encoding.Default.GetBytes(specialFolder);
		int length = Math.Min(ansi.Length, 259);
		Marshal.Copy(ansi, 0, (IntPtr) path, length);
		path[length] = 0;
	}
}
