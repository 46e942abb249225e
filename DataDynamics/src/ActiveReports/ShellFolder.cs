/*
 * Resolves three Windows shell special folders (the per-user Programs menu, the all-users Programs
 * menu and the common Program Files folder) to file-system paths through Shell32 calls. Each
 * public getter passes its CSIDL value to one private helper. The helper gets the shell allocator,
 * looks up the folder's item ID list, converts that list to a path and frees it. A failed shell
 * call yields an empty string rather than an exception.
 */
using System;
using System.Text;

namespace DataDynamics.ActiveReports
{
	internal class ShellFolder
	{
		internal enum CSIDL
		{
			PROGRAMS			= 0x0002,
			COMMON_PROGRAMS		= 0x0017,
			PROGRAM_FILES_COMMON= 0x002b
		}

		/// <summary>
		/// Capacity of the buffer that SHGetPathFromIDList writes the path into.
		/// </summary>
		private const int MAX_PATH = 260;

		private static string GetSpecialFilesFolder(int folderType)
        {
            string specialAppFolder = string.Empty;
            IntPtr itemIDList = IntPtr.Zero;
            Win32API.IMalloc memoryAllocator = null;
            long APIResult = 0;
            APIResult = Win32API.Shell32.SHGetMalloc(ref memoryAllocator);
            // SHGetMalloc and SHGetSpecialFolderLocation return HRESULTs, where any non-negative
            // value means success.
            if(APIResult >= 0)
            {
                APIResult = Win32API.Shell32.SHGetSpecialFolderLocation(IntPtr.Zero, folderType , ref itemIDList);
                if(APIResult >= 0)
                {
                    StringBuilder path = new StringBuilder(MAX_PATH);
                    APIResult = Win32API.Shell32.SHGetPathFromIDList(itemIDList, path);
                    // The shell allocated the ID list, so it is freed with the shell's allocator
                    // whether or not the conversion succeeded.
                    memoryAllocator.Free (itemIDList);
                    // SHGetPathFromIDList returns a BOOL, so success is nonzero here, unlike the
                    // HRESULT checks above.
                    if(0 != APIResult)
                    {
                        specialAppFolder = path.ToString();
                    }
                }
                memoryAllocator = null;
            }                
            return specialAppFolder;
        }        
        public static string GetProgramsFolder()
        {
            return ShellFolder.GetSpecialFilesFolder((int)CSIDL.PROGRAMS);
        }
        public static string GetCommonProgramsFolder()
        {
            return ShellFolder.GetSpecialFilesFolder((int)CSIDL.COMMON_PROGRAMS);
        }
        public static string GetCommonProgramFilesFolder()
        {
            return ShellFolder.GetSpecialFilesFolder((int)CSIDL.PROGRAM_FILES_COMMON);
        }
	}
}
