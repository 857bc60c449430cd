/*
 * Copies a directory tree after removing or refusing an existing destination. CopyDirectory checks
 * the target, and CopyDirectoryInternal creates it, copies its files, then calls CopyDirectory for
 * each subdirectory, so nested targets get the same check with overwrite on.
 */
using System;
using System.IO;

namespace SystemExtension.IO.Directory
{
    public static class DirectoryExtension
    {
        public static void CopyDirectory(string sourceDirName, string destDirName, bool overwrite = true)
        {
            var exists = System.IO.Directory.Exists(destDirName);

            if (!overwrite)
                if (exists)
                    throw new Exception("target directory exists.");

            // Deleting the whole target keeps stale files out of the copy.
            if (exists)
                System.IO.Directory.Delete(destDirName, true);
    
            CopyDirectoryInternal(sourceDirName, destDirName);
        }
    
        private static void CopyDirectoryInternal(string sourceDirName, string destDirName)
        {
            System.IO.Directory.CreateDirectory(destDirName);
    
            // Relative sources resolve against the current directory; Path.Combine keeps an
            // absolute source as given.
            sourceDirName = Path.Combine(System.IO.Directory.GetCurrentDirectory(), sourceDirName);
            File.SetAttributes(destDirName, File.GetAttributes(sourceDirName));
    
            // A trailing separator lets names be appended by plain concatenation.
            if (destDirName[destDirName.Length - 1] != Path.DirectorySeparatorChar)
                destDirName = destDirName + Path.DirectorySeparatorChar;
    
            var files = System.IO.Directory.GetFiles(sourceDirName);
            foreach (string file in files)
            {
                var fileName = Path.GetFileName(file);
                File.Copy(file, destDirName + fileName, true);
            }
    
            var dirs = System.IO.Directory.GetDirectories(sourceDirName);
            foreach (string dir in dirs)
            {
                var dirName = Path.GetFileName(dir);
                CopyDirectory(dir, destDirName + dirName);
            }
        }
    }
}
