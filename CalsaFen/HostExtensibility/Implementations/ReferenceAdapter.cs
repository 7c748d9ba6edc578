/*
 * Adapts one VB project Reference COM object, held through a ComHandle, to IProjectReference.
 * Getters that read the COM object catch non-fatal exceptions and fall back to a default: empty
 * string, zero or false, or true for IsNotProject and TypeLib for the kind. Several members return
 * constants without touching COM. The GUID is read at construction and may be replaced by
 * GetLibraryPath when the reference points at an .oca file and a global library with the resolved
 * path is found. ResolveLibrary relies on this by reading Guid after resolving the path. Dispose
 * releases the handle and clears both references.
 */
using CalsaFen.HostExtensibility.Abstractions;
using OperatingSystemDependencies.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using VBClassicExtensibility;

namespace CalsaFen.HostExtensibility.Implementations
{
    // 【機　能】 VBプロジェクト参照実装クラス
    [DebuggerDisplay("Name = {Name}")]
    internal partial class ReferenceAdapter : IProjectReference, IDisposable
    {
        // アプリケーション固有実装クラス
        private readonly IOperatingSystem _operatingSystem;
        // ホストコンテキスト
        private readonly HostContext _hostContext;

        // オブジェクトライフサイクル
        private ComHandle<Reference> _expired_reference;
        // 参照
        private Reference _reference;
        // VBスタイルGUID
        private string vb_style_guid;

        // --------------------------------------------------
        //  機　能： コンストラクタ
        //
        //  協　調： なし
        //
        //  備　考： なし
        // --------------------------------------------------
        public ReferenceAdapter(IOperatingSystem operatingSystem, HostContext context,
            ComHandle<Reference> handle)
        {
            _operatingSystem = operatingSystem;
            _hostContext = context;
            // Dispose releases this handle, so the adapter is responsible for it from here on.
            _expired_reference = handle;
            _reference = handle.Target;
            // Read eagerly and outside any try, so a failing Guid read surfaces from the
            // constructor. GetLibraryPath may overwrite this value later.
            vb_style_guid = _reference.Guid;
        }

        // --------------------------------------------------
        //  機　能： (IProjectReference) 参照先ライブラリをゲットする
        //
        //  協　調： なし
        //
        //  備　考： なし
        // --------------------------------------------------
        public ILibrary ResolveLibrary()
        {
            ILibrary library = null;
            // GetLibraryPath runs before the Guid argument below is evaluated, so an .oca
            // reference passes any GUID found for its resolved path. The version text joins major
            // and minor; for example, 2 and 1 give "2.1". Returns null when no path could be
            // obtained.
            string path = GetLibraryPath(NameKind.Absolute);
            if (!string.IsNullOrEmpty(path))
            {
                library = TypeLibraryInfo.CreateIfFileExists(_operatingSystem, _hostContext,
                    Guid,
                    $"{MajorVersion}.{MinorVersion}",
                    path);
            }
            return library;
        }

        public ReferenceCode ReferenceKind
        {
            get
            {
                vbext_RefKind kind;
                // Only the TypeLib and Project kinds map to codes; any other kind gives None. A
                // failed COM read makes GetRefKind return TypeLib, so an error shows up as
                // ReferenceCode.TypeLib.
                ReferenceCode code = ReferenceCode.None;
                kind = this.GetRefKind();
                switch (kind)
                {
                    case vbext_RefKind.vbext_rk_TypeLib:
                        code = ReferenceCode.TypeLib;
                        break;
                    case vbext_RefKind.vbext_rk_Project:
                        code = ReferenceCode.Project;
                        break;
                }
                return code;
            }
        }

        public bool IsNotProject
        {
            get
            {
                // Defaults to true, so a failed Type read counts the reference as not a project.
                // Unlike ReferenceKind, this reads Type directly.
                bool result = true;
                try
                {
                    if (_reference.Type == vbext_RefKind.vbext_rk_Project)
                    {
                        result = false;
                    }
                }
                catch (Exception ex)
                {
                    if (ExceptionFilter.IsFatal(ex))
                        throw;
                }
                return result;
            }
        }

        public IProjectComponent ReferencedFile
        {
            get
            {
                IProjectComponent component = null;
                try
                {
                    // Asks the folder host for a project at the reference's FullPath, using
                    // LoadMode.Default. Null results when nothing is found or a non-fatal
                    // exception occurs.
                    component = _hostContext.FolderHost.FindProject(
                        _reference.FullPath,
                        LoadMode.Default);
                }
                catch (Exception ex)
                {
                    if (ExceptionFilter.IsFatal(ex))
                        throw;
                }
                return component;
            }
        }

        /// <summary>
        /// IsSelected returns a fixed value, as do HelpFilePath, IsSystemReference, DisplayPath,
        /// Priority, Order, Comments, Alias, Tag, Category, IsLoaded, IsHidden and IsLocked; none
        /// of them reads the COM reference.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return false;
            }
        }

        public string HelpFilePath
        {
            get
            {
                return "";
            }
        }

        public bool IsSystemReference
        {
            get
            {
                return false;
            }
        }

        public string VersionText
        {
            get
            {
                string version = "";
                try
                {
                    // Formatted with the invariant culture; for example, Major 6 and Minor 0 give
                    // "6.0". Any non-fatal failure yields an empty string, never a partial
                    // version.
                    version = _reference.Major.ToString(CultureInfo.InvariantCulture) +
                        "." + _reference.Minor.ToString(CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    if (ExceptionFilter.IsFatal(ex))
                        throw;
                }
                return version;
            }
        }

        public string DisplayPath
        {
            get
            {
                return "";
            }
        }

        public int MajorVersion
        {
            get
            {
                // Zero on non-fatal failure, which ResolveLibrary would then pass on as part of
                // "0.0".
                int major = 0;
                try
                {
                    major = _reference.Major;
                }
                catch (Exception ex)
                {
                    if (ExceptionFilter.IsFatal(ex))
                        throw;
                }
                return major;
            }
        }

        public int MinorVersion
        {
            get
            {
                // Same fallback as MajorVersion: zero when the read fails.
                int minor = 0;
                try
                {
                    minor = _reference.Minor;
                }
                catch (Exception ex)
                {
                    if (ExceptionFilter.IsFatal(ex))
                        throw;
                }
                return minor;
            }
        }

        public int Priority
        {
            get
            {
                return 0;
            }
        }

        public int Order
        {
            get
            {
                return 0;
            }
        }

        public string Description
        {
            get
            {
                // Empty when reading the COM description fails.
                string description = "";
                try
                {
                    description = _reference.Description;
                }
                catch (Exception ex)
                {
                    if (ExceptionFilter.IsFatal(ex))
                        throw;
                }
                return description;
            }
        }

        public string Comments
        {
            get
            {
                return "";
            }
        }

        public string Guid
        {
            get
            {
                // Returns the cached value, not a fresh COM read, so it reflects any replacement
                // made by an earlier GetLibraryPath call on an .oca reference.
                return vb_style_guid;
            }
        }

        public string Name
        {
            get
            {
                // Empty when reading the COM name fails.
                string name = "";
                try
                {
                    name = _reference.Name;
                }
                catch (Exception ex)
                {
                    if (ExceptionFilter.IsFatal(ex))
                        throw;
                }
                return name;
            }
        }

        // --------------------------------------------------
        //  機　能： (private) OCA参照先パスを解析してOCXパスを作る
        //
        //  協　調： なし
        //
        //  備　考： なし
        // --------------------------------------------------
        private string ResolveOcxPath(string ocaPath)
        {
            string fileName;
            string candidate;
            string folder;

            // Falls back to the original .oca path when neither candidate exists. Example: for a
            // path ending in ctl.oca, it first checks ctl.ocx in the same folder, then ctl.ocx in
            // the Windows system directory, and returns the first one that exists.
            string result = ocaPath;
            //   (1) OCX パスが存在するか？
            candidate = PathHelper.ChangeExtension(ocaPath, ".ocx");
            if (_operatingSystem.FileSystem.ExistsFile(candidate))
            {
                result = candidate; // OK
            }
            else
            {
                //   (2) 同名ファイルが別のフォルダに存在するか？
                folder = NativeMethods.GetSystemDirectory();
                // Only the file name of the first candidate is kept, so the system directory is
                // searched for the .ocx name, not the .oca name.
                fileName = PathHelper.GetFileName(candidate);
                candidate = PathHelper.Combine(folder, fileName);
                if (_operatingSystem.FileSystem.ExistsFile(candidate))
                {
                    result = candidate; // OK
                }
            }
            return result;
        }

        // --------------------------------------------------
        //  機　能： 参照先パスをゲットする
        //
        //  協　調： なし
        //
        //  備　考： なし
        // --------------------------------------------------
        public string GetLibraryPath(NameKind kind)
        {
            // NameKind.Absolute returns the full path, resolved to the .ocx when one was found.
            // Other kinds reduce the path to a file name. Every non-fatal failure, including
            // failure to read FullPath, leaves the result empty.
            string result = "";
            string path;
            string guid;
            uint errorCode;
            try
            {
                path = _reference.FullPath;
                if (!string.IsNullOrEmpty(path))
                {
                    //   (1) OCA参照か？
                    if (path.EndsWith(".oca", StringComparison.OrdinalIgnoreCase))
                    {
                        //   (2) OCA 参照先パスを解析して OCX 参照先パスを作る
                        path = this.ResolveOcxPath(path);
                        //   (3) VBスタイル GUID をゲットする
                        guid = this.FindGuid(path);
                        // The cached GUID is replaced only when a global library with exactly this
                        // path is found, so Guid can change between calls.
                        if (!string.IsNullOrEmpty(guid))
                        {
                            vb_style_guid = guid;
                        }
                    }

                    //   (4) パスを調整する
                    if (kind == NameKind.Absolute)
                    {
                        result = path;
                    }
                    else
                    {
                        string libraryFile;
                        int libraryIndex;
                        // SplitLibraryPath separates the library file from an index, and only the
                        // name of the file part is kept.
                        TypeLibraryInfo.SplitLibraryPath(path, out libraryFile, out libraryIndex);
                        result = PathHelper.GetFileName(libraryFile);
                    }
                }
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                errorCode = (uint)ex.ErrorCode;
                // This one COM error code is ignored outright. All other COM errors go through the
                // usual fatal check. The result stays empty in either case.
                if (errorCode == 0x8002801DU)
                {
                    // 「ライブラリが登録されていません。」
                }
                else
                {
                    if (ExceptionFilter.IsFatal(ex))
                        throw;
                }
            }
            catch (Exception ex)
            {
                if (ExceptionFilter.IsFatal(ex))
                    throw;
            }
            //   (5) ファイル名のみの場合は、ファイル名を返す
            if (result.Length != 0)
            {
                // Applies only to DosFilename, reducing the result to the bare file name. Skipped
                // when the result is empty.
                if (kind == NameKind.DosFilename)
                {
                    result = PathHelper.GetFileName(result);
                }
            }
            return result;
        }

        // --------------------------------------------------
        //  機　能： (private) 参照先パスを参照して VBスタイル GUID を得る
        //
        //  協　調： なし
        //
        //  備　考： なし
        // --------------------------------------------------
        private string FindGuid(string path)
        {
            string guid = "";
            // Linear search of the global library summaries for one whose Location equals path,
            // ignoring case. The first match's GUID is returned. The result is empty when there is
            // no match or the list is null.
            List<ILibrary> libraries = _hostContext.GetSummaries(ListFilter.Global);
            if (libraries is object)
            {
                TypeLibraryInfo library;
                foreach (ILibrary item in libraries)
                {
                    // ファイル名を比較
                    if (string.Compare(item.Location, path,
                                        StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        // VBスタイル GUID をゲットする
                        library = (TypeLibraryInfo)(object)item;
                        // Each match is cast to TypeLibraryInfo to reach its GUID.
                        guid = library.Guid;
                        break; // found!
                    }
                }
            }
            return guid;
        }

        public string Alias
        {
            get
            {
                return "";
            }
        }

        public string Tag
        {
            get
            {
                return "";
            }
        }

        public string Category
        {
            get
            {
                return "";
            }
        }

        public bool IsLoaded
        {
            get
            {
                return false;
            }
        }

        public bool IsAvailable
        {
            get
            {
                // Negation of IsBroken with its own fallback. A failed read gives false both here
                // and in IsBroken, so both can be false at once.
                bool result = false;
                try
                {
                    result = !_reference.IsBroken;
                }
                catch (Exception ex)
                {
                    if (ExceptionFilter.IsFatal(ex))
                        throw;
                }
                return result;
            }
        }

        public bool IsHidden
        {
            get
            {
                return false;
            }
        }

        public bool IsLocked
        {
            get
            {
                return false;
            }
        }

        public object GetProperty(string propertyName)
        {
            // Delegates the named property read to the host context, without exception handling
            // here.
            object value = _hostContext.ReadProperty(_reference, propertyName);
            return value;
        }

        public bool IsBroken
        {
            get
            {
                bool result = false;
                try
                {
                    result = _reference.IsBroken;
                }
                catch (Exception ex)
                {
                    if (ExceptionFilter.IsFatal(ex))
                        throw;
                }
                return result;
            }
        }

        public void Remove()
        {
            // Removes the reference from its owning collection. Exceptions are not caught, and the
            // adapter keeps its handle until Dispose.
            _reference.Collection.Remove(_reference);
        }

        private vbext_RefKind GetRefKind()
        {
            // TypeLib is the fallback when the kind cannot be read.
            vbext_RefKind kind = vbext_RefKind.vbext_rk_TypeLib;
            try
            {
                kind = _reference.Type;
            }
            catch (Exception ex)
            {
                if (ExceptionFilter.IsFatal(ex))
                    throw;
            }
            return kind;
        }

        // --------------------------------------------------
        //  機　能： 解放する
        //
        //  協　調： なし
        //
        //  備　考： なし
        // --------------------------------------------------
        public void Dispose()
        {
            // オブジェクトライフサイクル
            if (_expired_reference is object)
            {
                // Setting the handle to null makes a second Dispose a no-op. _reference is cleared
                // as well, since it was taken from the released handle.
                _expired_reference.Release();
                _expired_reference = null;
                _reference = null;
            }
        }
    }
}
