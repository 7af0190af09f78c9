/*
 * Finds license file paths and license server names in the registry under the user and machine
 * keys, loads the readable license files into a lazily created singleton, and answers check,
 * checkout and checkin requests through static wrappers. Load rebuilds the license list under the
 * write side of rwl and gives each license type its own limiter, plus a named mutex when the type
 * is single-instance. Checkouts are recorded per guid in guidMapping under oId. Wherever both
 * locks are held, rwl is taken first. At most once an hour, files whose Applies turns false are
 * dropped. A Count of -1 means unlimited throughout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Win32;
using ValvoZa.Mind.Licensing;
using ValvoZa.Mind.Limiter;
using ValvoZa.Mind.Properties;

namespace ValvoZa.Mind
{
    public class ModuleConfiguration
    {
        #region LicenseFile functions

        /// <summary>
        /// Registry key paths; the second is the Wow6432Node view of the same key under HKLM. Both
        /// value names below hold lists separated by ';'.
        /// </summary>
        private const string sRKValvoZaMind = @"Software\ValvoZa\Mind";
        private const string sRKValvoZaMindWow64 = @"SOFTWARE\Wow6432Node\ValvoZa\Mind";

        private const string sRVLicenseFile = "LicenseFile";
        private const string sRVLicenseServer = "LicenseServer";

        public static Func<string, bool> CheckLicenseServersFunction { get; set; }

        /// <summary>
        /// Reads the main HKLM key, and when IsWow64Process reports false also reads the
        /// Wow6432Node key and the 64-bit view, merging them through AddRangeUnique. Any exception
        /// is logged, and whatever was gathered before it is still returned.
        /// </summary>
        public static List<string> GetLicenseFilesForMachine()
        {
            var ret = new List<string>();
            try {
                ret.AddRange(GetLicensePathsFromRegistry(Registry.LocalMachine, sRKValvoZaMind, sRVLicenseFile));
                if (!Win32NativeMethods.IsWow64Process())
                {
                    ret.AddRangeUnique(GetLicensePathsFromRegistry(Registry.LocalMachine, sRKValvoZaMindWow64, sRVLicenseFile));
                    ret.AddRangeUnique(GetLicensePathsFromRegistry64(Registry.LocalMachine, sRKValvoZaMind, sRVLicenseFile));
                }
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return ret;
        }

        public static List<string> GetLicenseFilesForUser()
        {
            var ret = new List<string>();
            try {
                ret.AddRange(GetLicensePathsFromRegistry(Registry.CurrentUser, sRKValvoZaMind, sRVLicenseFile));
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return ret;
        }

        /// <summary>
        /// User entries come first. Load keeps the first file it meets for each LicenseId, so a
        /// user-level file wins over a machine-level file with the same id.
        /// </summary>
        public static List<string> GetLicenseFiles()
        {
            var ret = GetLicenseFilesForUser();
            ret.AddRangeUnique(GetLicenseFilesForMachine());
            return ret;
        }

        /// <summary>
        /// Unlike license files, servers are read only from the main key, with no Wow6432Node or
        /// 64-bit lookup.
        /// </summary>
        public static List<string> GetLicenseServersForMachine()
        {
            var ret = new List<string>();
            try {
                ret.AddRange(GetLicensePathsFromRegistry(Registry.LocalMachine, sRKValvoZaMind, sRVLicenseServer));
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return ret;
        }

        public static List<string> GetLicenseServersForUser()
        {
            var ret = new List<string>();
            try {
                ret.AddRange(GetLicensePathsFromRegistry(Registry.CurrentUser, sRKValvoZaMind, sRVLicenseServer));
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return ret;
        }

        public static List<string> GetLicenseServers()
        {
            var ret = GetLicenseServersForUser();
            ret.AddRangeUnique(GetLicenseServersForMachine());
            return ret;
        }

        /// <summary>
        /// A missing key or an empty value yields an empty sequence. The string is split on ';'
        /// without trimming, so "a.lic;;b.lic" gives "a.lic", an empty entry and "b.lic", and Load
        /// skips the empty entry because File.Exists fails for it. A value that is not a string
        /// fails the cast and the exception reaches the caller's catch.
        /// </summary>
        private static IEnumerable<string> GetLicensePathsFromRegistry(RegistryKey BaseKey, string RegistryPath, string ValueName)
        {
            using (var key = BaseKey.OpenSubKey(RegistryPath))
                if (key != null)
                {
                    var val = (String)key.GetValue(ValueName);
                    if (!String.IsNullOrEmpty(val))
                        return val.Split(';');
                }
            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// Unlike the plain variant, this one catches and logs its own exceptions and returns an
        /// empty sequence.
        /// </summary>
        private static IEnumerable<string> GetLicensePathsFromRegistry64(RegistryKey BaseKey, string RegistryPath, string ValueName)
        {
            try {
                var val = Functions.GetStringFromRegistry64(BaseKey, RegistryPath, ValueName, false);
                if (!String.IsNullOrEmpty(val))
                    return val.Split(';');
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// A null list leaves that scope unchanged. Machine paths are written to both the main and
        /// the Wow6432Node key, matching where GetLicenseFilesForMachine reads, and are skipped
        /// entirely when IsVirtualizationEnabled reports true. Because |= always evaluates its
        /// right side, every write is attempted, and the result is true if any one succeeded. A
        /// singleton that already exists is reloaded so the new paths take effect at once.
        /// </summary>
        public static bool SetLicenseFiles(IEnumerable<string> filesPerUser, IEnumerable<string> filesPerMachine)
        {
            var bRet = false;
            if (filesPerUser != null)
                bRet |= SetLicensePath(Registry.CurrentUser, sRKValvoZaMind, sRVLicenseFile, filesPerUser);
            if (filesPerMachine != null && !Win32NativeMethods.IsVirtualizationEnabled())
            {
                bRet |= SetLicensePath(Registry.LocalMachine, sRKValvoZaMind, sRVLicenseFile, filesPerMachine);
                if (!Win32NativeMethods.IsWow64Process())
                    bRet |= SetLicensePath(Registry.LocalMachine, sRKValvoZaMindWow64, sRVLicenseFile, filesPerMachine);
            }

            if (HasInstance)
                Instance.Load();

            return bRet;
        }

        /// <summary>
        /// Unlike SetLicenseFiles, this writes only the main key, has no virtualization check and
        /// triggers no reload.
        /// </summary>
        public static bool SetLicenseServers(IEnumerable<string> serversPerUser, IEnumerable<string> serversPerMachine)
        {
            var bRet = false;
            if (serversPerUser != null)
                bRet |= SetLicensePath(Registry.CurrentUser, sRKValvoZaMind, sRVLicenseServer, serversPerUser);
            if (serversPerMachine != null)
                bRet |= SetLicensePath(Registry.LocalMachine, sRKValvoZaMind, sRVLicenseServer, serversPerMachine);

            return bRet;
        }

        /// <summary>
        /// CreateSubKey opens the key for writing or creates it. An empty Paths deletes the value
        /// instead of storing an empty string. If that value is already absent, DeleteValue throws,
        /// the error is logged and the result is false, as it is for a null Paths.
        /// </summary>
        public static bool SetLicensePath(RegistryKey BaseKey, string RegistryPath, string ValueName, IEnumerable<string> Paths)
        {
            try {
                using (RegistryKey key = BaseKey.CreateSubKey(RegistryPath))
                    if (key != null)
                    {
                        if (Paths.Any())
                            key.SetValue(ValueName, String.Join(";", Paths));
                        else key.DeleteValue(ValueName);
                        return true;
                    }
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return false;
        }

        #endregion LicenseFile functions

        /// <summary>
        /// The same resource string is handed to LicenseFile.ReadFromStream when each file is
        /// loaded.
        /// </summary>
        public static string PublicKey { get { return Resources.publickey; } }

        private static ModuleConfiguration instance;
        private static readonly System.Object oLock = new System.Object();
        /// <summary>
        /// Counter behind GetNextId, so ids are unique within this instance and start at 1.
        /// </summary>
        private long lAccessId;

        private ModuleConfiguration()
        {
        }

        private bool Loaded { get; set; }

        /// <summary>
        /// Creation and the first Load both happen inside oLock, so the first caller pays for the
        /// registry and file reads and any concurrent first callers wait for them.
        /// </summary>
        private static ModuleConfiguration Instance
        {
            get
            {
                lock (oLock)
                {
                    if (instance == null)
                    {
                        instance = new ModuleConfiguration();
                        instance.Load();
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// Lets the reload paths skip building the singleton, since building it already loads the
        /// licenses.
        /// </summary>
        private static bool HasInstance { get { lock (oLock) return instance != null; } }

        /// <summary>
        /// Guards licenseFiles. Recursion is allowed, so a thread that already holds the lock can
        /// take it again.
        /// </summary>
        private readonly ReaderWriterLockSlim rwl = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
        private readonly List<LicenseFile> licenseFiles = new List<LicenseFile>();
        /// <summary>
        /// Maps a caller's guid to its checked-out licenses, kept most specific first. It is
        /// guarded by oId, not by rwl.
        /// </summary>
        private readonly Dictionary<string, List<CheckedOutLicense>> guidMapping = new Dictionary<string, List<CheckedOutLicense>>();

        private readonly HashSet<string> invalidIds = new HashSet<String>();

        private long GetNextId()
        {
            return Interlocked.Increment(ref lAccessId);
        }

        /// <summary>
        /// Releases a held single-instance mutex, disposes it and clears Lock, so a dropped file
        /// leaves no mutex behind.
        /// </summary>
        private static void CleanUp(LicenseFile lf)
        {
            foreach (var l in lf.License)
            {
                var l2 = l.Lock;
                if (l2 != null)
                {
                    if (l2.IsAcquired)
                        l2.UnLock();
                    l2.Dispose();
                    l.Lock = null;
                }
            }
        }

        /// <summary>
        /// The whole rebuild runs under the write lock, so readers never see a half-built list.
        /// Loaded is set at the start and stays true even if a later step throws, in which case the
        /// error is logged and false is returned.
        /// </summary>
        private bool Load()
        {
            try
            {
                rwl.EnterWriteLock();
                Loaded = true;
                foreach (var l in licenseFiles)
                {
                    CleanUp(l);
                }
                licenseFiles.Clear();

                invalidIds.Clear();
                // One id per line. Blank lines are skipped and lines starting with '#' are
                // ignored. Trim also removes the '\r' of CRLF line endings.
                foreach (var id in Resources.invalidids.Split('\n'))
                    if (!String.IsNullOrEmpty(id)) {
                        var id2 = id.Trim();
                        if (!id2.StartsWith("#"))
                            invalidIds.Add(id2);
                }

                // A file is kept only if it reads successfully, its id is not listed as invalid,
                // no earlier file had the same id, and it currently Applies.
                var handledIds = new HashSet<string>();
                foreach (var file in GetLicenseFiles())
                    if (File.Exists(file))
                    {
                        LicenseFile l = null;
                        try {
                            using (var fs = File.OpenRead(file))
                                l = LicenseFile.ReadFromStream(fs, Resources.publickey);
                        }
                        catch (Exception ex) {
                            LogError(ex);
                        }
                        if (l != null && !invalidIds.Contains(l.LicenseId) && !handledIds.Contains(l.LicenseId) && l.Applies)
                        {
                            handledIds.Add(l.LicenseId);

                            var sMD5 = Functions.CalcMD5(l.LicenseId);

                            foreach (var lt in l.License)
                            {
                                // Each load gives every type a fresh limiter sized to its Count,
                                // so earlier access counts are not carried over.
                                lt.Limiter = new SimpleLimiter(DEFAULT_TIMEOUT, lt.Count, GetNextId);
                                if (lt.IsSingleInstance)
                                {
                                    // The name joins the prefix, the hash of the license id and
                                    // the type id, so every process that loads the same file
                                    // builds the same mutex name.
                                    lt.Lock = new MutexLock(MUTEX_PREFIX + sMD5 + " " + lt.Id);
                                }
                            }
                            licenseFiles.Add(l);
                        }
                    }
                lock (oId)
                {
                    // The old entries point at LicenseType objects from the previous load, so they
                    // are dropped and callers must check out again.
                    guidMapping.Clear();
                }

                lock (oNextRefreshOfLicenses)
                {
                    dNextRefreshOfLicenses = DateTime.Now.AddSeconds(REFRESHLICENSESAFTER);
                }
                return true;
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            finally
            {
                rwl.ExitWriteLock();
            }
            return false;
        }

        private static void LogError(Exception ex)
        {
            Win32NativeMethods.OutputDebugString("Licensing error: " + ex.Message + ex.StackTrace);
        }

        /// <summary>
        /// Does nothing until the next refresh time has passed. Applies is then rechecked under the
        /// read lock so other readers can continue, and the write lock is taken only if some file
        /// must be removed. The time lock is released before this work, so threads that arrive
        /// together may each run a refresh.
        /// </summary>
        private void RefreshLicenseFiles()
        {
            lock (oNextRefreshOfLicenses)
            {
                if (DateTime.Now.CompareTo(dNextRefreshOfLicenses) < 0)
                    return;
            }

            var licensesToRemove = new List<LicenseFile>();
            try {
                rwl.EnterReadLock();
                if (Loaded)
                    foreach (var l in licenseFiles)
                    {
                        l.RefreshApplies();
                        if (!l.Applies)
                            licensesToRemove.Add(l);
                    }
            }
            finally {
                rwl.ExitReadLock();
            }

            if (licensesToRemove.Any())
                try {
                    rwl.EnterWriteLock();
                    foreach (var l in licensesToRemove)
                    {
                        CleanUp(l);
                        licenseFiles.Remove(l);
                    }
                }
                finally {
                    rwl.ExitWriteLock();
                }

            lock (oNextRefreshOfLicenses)
            {
                dNextRefreshOfLicenses = DateTime.Now.AddSeconds(REFRESHLICENSESAFTER);
            }
        }

        /// <summary>
        /// 300, given to every SimpleLimiter and returned by GetTimeOut; SimpleLimiter decides its
        /// unit. REFRESHLICENSESAFTER is in seconds because it is used with AddSeconds, so 3600 is
        /// one hour.
        /// </summary>
        private const int DEFAULT_TIMEOUT = 5 * 60;
        private const int REFRESHLICENSESAFTER = 60 * 60;
        private const string MUTEX_PREFIX = "Global\\MuML ";

        /// <summary>
        /// Only reports whether any loaded file covers the request; it consumes no license count.
        /// </summary>
        private bool CheckModuleI(string application, string module, string version)
        {
            RefreshLicenseFiles();
            try {
                rwl.EnterReadLock();
                return Loaded && licenseFiles.Where(l => l.HasValidLicenseFor(application, module, version)).Any();
            }
            finally {
                rwl.ExitReadLock();
            }
        }

        private readonly object oId = new object();
        /// <summary>
        /// ID is settable because renewing a checkout can return a new access id from the limiter.
        /// </summary>
        private class CheckedOutLicense
        {
            public long ID { get; set; }
            public LicenseType License { get; private set; }
            public CheckedOutLicense(long ID, LicenseType lt) {
                this.ID = ID;
                this.License = lt;
            }
        }

        /// <summary>
        /// Finishes every access recorded for the guid and removes the guid, returning true if at
        /// least one limiter reported Finish. For an unknown guid it returns true if any loaded
        /// type is unlimited, whatever module that type covers, and false otherwise.
        /// </summary>
        private bool CheckInAllLicensesI(string guid) {
            if (Loaded) {
                lock (oId) {
                    List<CheckedOutLicense> licenses;
                    if (guidMapping.TryGetValue(guid, out licenses)) {
                        bool bSomethingReleased = false;
                        foreach (var l in licenses) {
                            var res = l.License.Limiter.FinishAccessResource(l.ID);
                            bSomethingReleased |= res.CurrentState == AccessState.Finish;
                        }
                        guidMapping.Remove(guid);
                        return bSomethingReleased;
                    }
                }
                try {
                    rwl.EnterReadLock();
                    foreach (var item in licenseFiles) {
                        foreach (var lt in item.License) {
                            if (lt.Count == -1)
                                return true;
                        }
                    }
                }
                finally {
                    rwl.ExitReadLock();
                }
            }
            return false;
        }

        /// <summary>
        /// Releases the first recorded checkout for the guid that covers the request; since each
        /// list is kept most specific first, that is the most specific match. The guid key is
        /// removed along with its last entry. Without a recorded match, the result is true only if
        /// a matching type that Applies is unlimited.
        /// </summary>
        private bool CheckInLicenseI(string application, string module, string version, string guid) {
            if (Loaded) {
                lock (oId) {
                    List<CheckedOutLicense> licenses;
                    if (guidMapping.TryGetValue(guid, out licenses)) {
                        for (int i = 0; i < licenses.Count; i++) {
                            var item = licenses[i];
                            if (item.License.IsLicenseFor(application, module, version)) {
                                var res = item.License.Limiter.FinishAccessResource(item.ID);
                                if (licenses.Count == 1)
                                    guidMapping.Remove(guid);
                                else licenses.RemoveAt(i);
                                return res.CurrentState == AccessState.Finish;
                            }
                        }
                    }
                }
                try {
                    rwl.EnterReadLock();
                    return licenseFiles.Select(l => l.GetLicensesFor(application, module, version))
                        .SelectMany(t => t)
                        .Where(lt => lt.Applies && lt.Count == -1)
                        .Select(lt => 1)
                        .Any();
                }
                finally {
                    rwl.ExitReadLock();
                }
            }
            else return false;
        }

        /// <summary>
        /// Returns a copy, so callers can iterate it without holding oId.
        /// </summary>
        private List<string> GetCheckedOutLicenseGuidsI() {
            var ret = new List<string>();
            lock (oId) {
                ret.AddRange(guidMapping.Keys);
            }
            return ret;
        }

        /// <summary>
        /// First it tries to renew the guid's existing checkout for this request, passing the
        /// stored id back to the limiter. If the mutex or the limiter refuses, that entry is
        /// dropped. It then tries the matching types in priority order: an unlimited type succeeds
        /// without being recorded, and a limited one needs its mutex and a new limiter access.
        /// Returns false when nothing succeeds or the licenses are not loaded.
        /// </summary>
        private bool CheckOutLicenseI(string application, string module, string version, string guid)
        {
            // Check the fast way first
            RefreshLicenseFiles();
            lock (oId) {
                List<CheckedOutLicense> licenses;
                if (guidMapping.TryGetValue(guid, out licenses))
                {
                    for (int i = 0; i < licenses.Count; i++) { 
                        var item = licenses[i];
                        if (item.License.IsLicenseFor(application, module, version)) {
                            var _lock = item.License.Lock;
                            if (_lock == null || _lock.Lock())
                            {
                                var res = item.License.Limiter.AccessResource(item.ID);
                                if (res.CurrentState == AccessState.Success) {
                                    item.ID = res.ID;
                                    return true;
                                }
                            }
                            if (licenses.Count == 1)
                                guidMapping.Remove(guid);
                            else licenses.RemoveAt(i);
                        }
                    }
                }
            }
            
            // Check the hard way then
            try {
                rwl.EnterReadLock();
                if (Loaded) {
                    foreach (var lt in GetMatchingLicenses(application, module, version))
                    {
                        if (lt.Count == -1)
                            return true;
                        var _lock = lt.Lock;
                        if (_lock == null || _lock.Lock())
                        {
                            var res = lt.Limiter.AccessResource(null);
                            if (res.CurrentState == AccessState.Success) {
                                lock (oId) {
                                    List<CheckedOutLicense> licenses;
                                    if (!guidMapping.TryGetValue(guid, out licenses)) {
                                        licenses = new List<CheckedOutLicense>();
                                        guidMapping[guid] = licenses;
                                    }
                                    var ltResult = new CheckedOutLicense(res.ID, lt);
                                    int index = 0;
                                    for (; index < licenses.Count; index++) {
                                        var t = licenses[index];
                                        // The new entry goes before the first entry it is more
                                        // specific than, which keeps the list most specific first.
                                        // Example: with [A, B], if C is more specific than B but
                                        // not than A, index stops at 1 and the list becomes [A, C,
                                        // B].
                                        if (ltResult.License.IsMoreSpecific(t.License))
                                            break;
                                    }
                                    licenses.Insert(index, ltResult);
                                }
                                return true;
                            } 
                        }
                    }
                    return false;
                }
            }
            finally {
                rwl.ExitReadLock();
            }
            return false;
        }

        /// <summary>
        /// The result is lazy and reads licenseFiles while it is enumerated, so callers must
        /// enumerate it while holding the read lock.
        /// </summary>
        private IEnumerable<LicenseType> GetMatchingLicenses(string application, string module, string version) {
            var types = licenseFiles.Select(l => l.GetLicensesFor(application, module, version))
                            .SelectMany(t => t)
                            .Where(t => t.Applies);
            return GetMatchingLicenses(types, application, module, version);
        }

        /// <summary>
        /// Comparison for List.Sort that places the more specific type first.
        /// </summary>
        private int OrderLicenseTypeBySpecific(LicenseType lt1, LicenseType lt2) {
            if (lt1.IsMoreSpecific(lt2))
                return -1;
            if (lt2.IsMoreSpecific(lt1))
                return 1;
            return 0;
        }

        /// <summary>
        /// Sorts types into three groups: exact on application, module and version; exact on
        /// application and module with no version; everything else. Each group is sorted most
        /// specific first and returned in that order. An unlimited type is yielded as soon as it is
        /// met, ahead of the sorted groups. It also lands in a group, but CheckOutLicenseI returns
        /// on the first unlimited type, so the repeat is not reached there.
        /// </summary>
        private IEnumerable<LicenseType> GetMatchingLicenses(IEnumerable<LicenseType> types, string application, string module, string version) {
            var licensesExact = new List<LicenseType>();
            var licensesNoVersion = new List<LicenseType>();
            var licensesNoModule = new List<LicenseType>();
            foreach (var lt in types)
            {
                if (lt.Count == -1)
                    yield return lt;
                if (lt.IsExactLicenseFor(application, module, version))
                    licensesExact.Add(lt);
                else if (lt.IsExactLicenseFor(application, module, null))
                    licensesNoVersion.Add(lt);
                else licensesNoModule.Add(lt);
            }

            licensesExact.Sort(OrderLicenseTypeBySpecific);
            foreach (var l in licensesExact)
                yield return l;

            licensesNoVersion.Sort(OrderLicenseTypeBySpecific);
            foreach (var l in licensesNoVersion)
                yield return l;

            licensesNoModule.Sort(OrderLicenseTypeBySpecific);
            foreach (var l in licensesNoModule)
                yield return l;
        }

        /// <summary>
        /// Sums the free accesses of every matching type that Applies, returning -1 at the first
        /// unlimited type. Example: types with 5 and 3 free give 8; adding one unlimited type gives
        /// -1. When not loaded the result is 0.
        /// </summary>
        private int GetAvailableLicenseCountI(string application, string module, string version)
        {
            RefreshLicenseFiles();
            try {
                rwl.EnterReadLock();
                int iRet = 0;
                if (Loaded)
                    foreach (var l in licenseFiles)
                        foreach (var lt in l.GetLicensesFor(application, module, version).Where(l2 => l2.Applies))
                            if (lt.Count != -1)
                                iRet += lt.Limiter.GetAvailableAccessCount();
                            else return -1;
                return iRet;
            }
            finally {
                rwl.ExitReadLock();
            }
        }

        /// <summary>
        /// Same walk as GetAvailableLicenseCountI, but it sums each type's full Count rather than
        /// its free accesses.
        /// </summary>
        private int GetLicenseCountI(string application, string module, string version)
        {
            RefreshLicenseFiles();
            try {
                rwl.EnterReadLock();
                int iRet = 0;
                if (Loaded)
                    foreach (var l in licenseFiles)
                        foreach (var lt in l.GetLicensesFor(application, module, version).Where(l2 => l2.Applies))
                            if (lt.Count != -1)
                                iRet += lt.Count;
                            else return -1;
                return iRet;
            }
            finally {
                rwl.ExitReadLock();
            }
        }

        private DateTime dNextRefreshOfLicenses = DateTime.Now;
        private readonly System.Object oNextRefreshOfLicenses = new System.Object();

        /// <summary>
        /// Each static wrapper goes through Instance, so the first call of any of them creates the
        /// singleton and loads the licenses.
        /// </summary>
        public static bool CheckModule(string application, string module, string version)
        {
            return Instance.CheckModuleI(application, module, version);
        }

        public static bool CheckInAllLicenses(string guid) {
            return Instance.CheckInAllLicensesI(guid);
        }

        public static bool CheckInLicense(string application, string module, string version, string guid) {
            return Instance.CheckInLicenseI(application, module, version, guid);
        }

        public static bool CheckOutLicense(string application, string module, string version, string guid)
        {
            return Instance.CheckOutLicenseI(application, module, version, guid);
        }

        public static List<string> GetCheckedOutLicenseGuids() {
            return Instance.GetCheckedOutLicenseGuidsI();
        }

        public static int GetAvailableLicenseCount(string application, string module, string version)
        {
            return Instance.GetAvailableLicenseCountI(application, module, version);
        }

        public static int GetLicenseCount(string application, string module, string version)
        {
            return Instance.GetLicenseCountI(application, module, version);
        }

        public static long GetTimeOut()
        {
            return DEFAULT_TIMEOUT;
        }

        /// <summary>
        /// Does nothing before the singleton exists, since its first use loads the licenses anyway.
        /// </summary>
        public static void ReloadLicenses()
        {
            if (HasInstance)
                Instance.Load();
        }
    }
}
