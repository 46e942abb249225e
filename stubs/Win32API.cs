// Stand-in for the Windows shell calls (shell32's SHGetMalloc, SHGetSpecialFolderLocation and
// SHGetPathFromIDList) that ShellFolder and Module make. Mono on Linux has no COM and cannot hand
// back the shell's IMalloc. Here the folder of a CSIDL comes from the environment variable named as
// System.Environment.SpecialFolder names that value (Programs, CommonPrograms, CommonProgramFiles);
// an unset one fails, as the shell fails for a folder it does not have.
using System;
using System.Runtime.InteropServices;
using System.Text;

public class Win32API
{
	public interface IMalloc
	{
		void Free(IntPtr pv);
	}

	private class Malloc : IMalloc
	{
		public void Free(IntPtr pv)
		{
			Marshal.FreeHGlobal(pv);
		}
	}

	public class Shell32
	{
		private const int E_FAIL = unchecked((int) 0x80004005);

		public static int SHGetMalloc(ref IMalloc ppMalloc)
		{
			ppMalloc = new Malloc();
			return 0;
		}

		/// <summary>
		/// The item ID list is the folder's path, allocated for the caller, who frees it with the
		/// IMalloc that SHGetMalloc hands out.
		/// </summary>
		public static int SHGetSpecialFolderLocation(IntPtr hwndOwner, int nFolder, ref IntPtr ppidl)
		{
			string folder = Environment.GetEnvironmentVariable(((Environment.SpecialFolder) nFolder).ToString());
			if(folder == null)
			{
				return E_FAIL;
			}
			ppidl = Marshal.StringToHGlobalUni(folder);
			return 0;
		}

		public static int SHGetPathFromIDList(IntPtr pidl, StringBuilder pszPath)
		{
			if(pidl == IntPtr.Zero)
			{
				return 0;
			}
			pszPath.Append(Marshal.PtrToStringUni(pidl));
			return 1;
		}
	}
}
