/*
 * Finds and starts an application described by an AppData file. Activate loads that file from the
 * assembly's directory, then tries an installed exe, then a cab chosen by device model, then the
 * first download URL. FindExe and FindCab both search every root from GetAllRoots, meaning the
 * device root plus top-level folders marked Temporary. Errors are caught and shown through the
 * native coredll MessageBox, and the caller gets false.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.IO;

namespace AppDeployAndLaunch {
    public class AppManager {
        #region win32api 32-bits

        /// <summary>
        /// Native Windows CE message box; callers pass options 0, which shows only an OK button.
        /// </summary>
        [DllImport("coredll.dll", CharSet = CharSet.Auto)]
        public static extern UInt32 MessageBox(IntPtr hWnd, String text, String caption,
            Int32 options);

        #endregion

        public bool ActivateFromDir(string _Dir) {
            try {
                DirectoryInfo dirInfo = new DirectoryInfo(_Dir);

                // Only the first file with a .dat extension, in any case, is used; a folder
                // without one returns false.
                foreach (FileInfo fileInfo in dirInfo.GetFiles()) {
                    if (fileInfo.Extension.ToLower() == ".dat") {
                        return Activate(fileInfo.FullName);
                    }
                }

            } catch (Exception ex) {
                string _TexteAffiche = string.Format("Err in {0}, err={1}", _Dir, ex.ToString());
                MessageBox(IntPtr.Zero, _TexteAffiche, "AppDeploy", 0);
            }

            return false;
        }

         /// <summary>
         /// Order of attempts: an existing exe, then the cab for this model, then the download URL.
         /// Errors are shown in a message box and return false.
         /// </summary>
         public bool Activate(string _FileName ) {
            // Stays false unless one of the three launch steps finishes without throwing.
            bool _Ret = false;

            try {
                String _Dir = GetAssemblyDir();
                // When _FileName is already a rooted path, Path.Combine returns it unchanged, so
                // the full paths from ActivateFromDir still work.
                _Dir = Path.Combine(_Dir, _FileName);
                AppData _AppData = AppData.LoadFromPath(_Dir);

                string _FullFileExePath = FindExe(_AppData);
                // FindExe and FindCab return string.Empty when nothing is found, never null.
                if (_FullFileExePath != string.Empty ) {
                    // 1) try to launch existing files/exe
                    ExecuteExe(_FullFileExePath);

                } else {
                    // 2) try to install the cab matching the device model
                    string _FullCabFilePath = FindCab(_AppData);
                    if (_FullCabFilePath != string.Empty) {
                        ExecuteCab(_FullCabFilePath);
                    } else {
                        // 3) open the download url
                        DownloadUrl(_AppData.DownlodUrls);
                    }
                }
                _Ret = true;

            } catch (Exception ex) {
                MessageBox(IntPtr.Zero, string.Format("Err in {0}, err={1}", _FileName, ex.ToString()), "AppDeploy", 0);
            }

            return _Ret;
        }

         /// <summary>
         /// Search order is root first, then relative path, then file name, and the first existing
         /// file wins. With roots "\" and "\Storage Card", RelativePaths ["Apps"] and FileNames
         /// ["a.exe","b.exe"], it checks \Apps\a.exe, \Apps\b.exe, then \Storage Card\Apps\a.exe.
         /// Any empty list yields string.Empty.
         /// </summary>
         private string FindExe(AppData _AppData) {
             List<string> _Roots = GetAllRoots();
             foreach (String _Root in _Roots) {
                 foreach (string _RelativePath in _AppData.RelativePaths) {
                     foreach (string _Filename in _AppData.FileNames) {
                         string _Path = Path.Combine(_Root, _RelativePath);
                         _Path = Path.Combine(_Path, _Filename);
                         if (File.Exists(_Path)) {
                             return _Path;
                         }
                     }
                 }
             }

             return string.Empty;
         }         

         private string FindCab(AppData _AppData) {
             string _CabRet = string.Empty;
             string _SubDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

             // The lookup key is "manufacturer:model", matched against ModelString without regard
             // to case.
             string _Model = Util.PlatformDetector.GetManufacturer() + ":" + Util.PlatformDetector.GetDeviceModel();
             // The " " cab in the probe has no effect, since Equals compares only the model
             // string.
             int _Index = _AppData.ModelToCab.IndexOf(new ModelToCabsData(_Model, " "));
             if (_Index < 0) {
                 // Falls back to an entry whose model string is "default" in any case.
                 _Index = _AppData.ModelToCab.IndexOf(new ModelToCabsData("default", " "));
             }
             if (_Index < 0) {
                 // no cab name found for specific model, neither for the default..
                 _CabRet = string.Empty;

             } else {
                 List<String> _Roots = GetAllRoots();
                 foreach (String _Root in _Roots) {
                     // The leading backslash is trimmed because Path.Combine ignores the root when
                     // the second path is rooted. Root "\Storage Card" and "\My Documents" give
                     // "\Storage Card\My Documents".
                     String _Dir = Path.Combine(_Root, _SubDir.TrimStart('\\')); // : Ex: \my documents => \\my documents

                     /* This is required if you use default cab name in your program (like TestApp) .
                * For example generic SDF, TestApp */
                     ModelToCabsData _ModelToCabData = _AppData.ModelToCab[_Index];
                     // For each cab name in list order, it searches the root's personal folder and
                     // its subfolders, then the root itself without subfolders. The first hit ends
                     // both loops.
                     foreach (String _CabFile in _ModelToCabData.MatchingCabs) {
                         String _Filepath = SearchFileInDir(_Dir, _CabFile, true);
                         if (_Filepath != string.Empty) {
                             _CabRet = _Filepath;
                             break;
                         }

                         /* For example use name the cab name as NEW_TestApp */
                         /* You can package only TestApp in NEW_TestApp cab. You can see this in dev sample. */
                         _Filepath = SearchFileInDir(_Root, _CabFile, false);
                         if (_Filepath != string.Empty) {
                             _CabRet = _Filepath;
                             break;
                         }
                     }

                     if (_CabRet != string.Empty) {
                         break;
                     }
                 }
             }

             return _CabRet;
         }

         /// <summary>
         /// Checks the folder itself, then, if asked, every subfolder recursively. The loop does
         /// not stop at a match, so when several subfolders hold the file, the last one visited is
         /// returned. Exceptions such as a missing folder are swallowed, and whatever was found
         /// before the error, usually string.Empty, is returned.
         /// </summary>
         private string SearchFileInDir(string _Dir, string _FileName, bool _SearchInSubDirs) {
             string _Ret = string.Empty;
             try {

                 string _Path = System.IO.Path.Combine(_Dir, _FileName);
                 if (File.Exists(_Path)) {
                     return _Path;
                 }

                 if (_SearchInSubDirs) {
                     DirectoryInfo _DirInfo = new DirectoryInfo(_Dir);
                     foreach (DirectoryInfo _SubDirInfo in _DirInfo.GetDirectories()) {
                         string _FoundPath = SearchFileInDir(_SubDirInfo.FullName, _FileName, _SearchInSubDirs);
                         if (_FoundPath != string.Empty) {
                             _Ret = _FoundPath;
                         }
                     }
                 }

             } catch {
             }

             return _Ret;
         }


         private List<string> GetAllRoots() {
             List<string> _Roots = new List<string>();
             // The device root comes first, so a match on main storage takes priority over one on
             // a storage card.
             _Roots.Add(Path.DirectorySeparatorChar.ToString());
             foreach (string _Dir in Directory.GetDirectories(Path.DirectorySeparatorChar.ToString())) {
                 DirectoryInfo _DirInfo = new DirectoryInfo(_Dir);
                 if ((_DirInfo.Attributes & FileAttributes.Temporary) == FileAttributes.Temporary) {
                     // this is a CF directory
                     _Roots.Add(_DirInfo.FullName);
                 }
             }

             return _Roots;
         }

        private string GetAssemblyDir() {
            // The folder that holds the running assembly's manifest module, used as the base for
            // the data file name.
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().ManifestModule.FullyQualifiedName);
        }

        private void DownloadUrl(List<String> _urls) {
            System.Diagnostics.Process _Process = new System.Diagnostics.Process();
            // Only the first URL is opened. An empty list throws here, and Activate reports that
            // error and returns false.
            System.Diagnostics.ProcessStartInfo _ProcessInfo = new System.Diagnostics.ProcessStartInfo(_urls[0], "");
            // Shell execution hands the URL to whatever handler is registered for it.
            _ProcessInfo.UseShellExecute = true;
            _Process.StartInfo = _ProcessInfo;
            _Process.Start();
        }

        private void ExecuteExe(string _FullPath) {
            System.Diagnostics.Process _Process = new System.Diagnostics.Process();
            System.Diagnostics.ProcessStartInfo _ProcessInfo = new System.Diagnostics.ProcessStartInfo(_FullPath, "");
            // The exe is started directly, without going through the shell.
            _ProcessInfo.UseShellExecute = false;
            _Process.StartInfo = _ProcessInfo;
            _Process.Start();
        }

        private void ExecuteCab(string _FullPath) {
            System.Diagnostics.Process _Process = new System.Diagnostics.Process();
            System.Diagnostics.ProcessStartInfo _ProcessInfo = new System.Diagnostics.ProcessStartInfo(_FullPath, "");
            // A cab is not an executable, so the shell must open it with its registered handler.
            _ProcessInfo.UseShellExecute = true;
            _Process.StartInfo = _ProcessInfo;
            _Process.Start();
        }

        /// <summary>
        /// Writes an Internet shortcut file holding the given URL, adding a ".url" extension when
        /// the path lacks one in any case. Any existing file is deleted first and a failed delete
        /// is ignored. Write errors are swallowed, and the writer is closed in every case.
        /// </summary>
        private void GenerateUrlFile(string _FullPath, string _Url) {
            if (!_FullPath.ToLower().EndsWith(".url")) {
                _FullPath += ".url";
            }

            try {
                File.Delete(_FullPath);
            } catch {
            }

            StreamWriter _StreamWriter = null;
            try {
                _StreamWriter = new StreamWriter(_FullPath);
                _StreamWriter.WriteLine("[InternetShortcut]");
                _StreamWriter.WriteLine("URL=" + _Url);

            } catch (Exception) {
            } finally {
                if (_StreamWriter != null) {
                    _StreamWriter.Close();
                }
            }
        }
    }
}
