/*
 * Holds a three-part version number and compares it with a dotted version string. A difference in
 * the first or second part gives HaveToDownload, a difference only in the third part gives
 * ShallYouDownload, and equal parts give Ok. Strings that are too short or have fewer than three
 * parts give Error.
 */
using UnityEngine;

public class Version {
    #region Variables
    private int buildVersion;
    private int majorVersion;
    private int minorVersion;
    #endregion

    #region Constructor
    public Version() {

    }

    public Version(int build, int major, int minor) {
        this.buildVersion = build;
        this.majorVersion = major;
        this.minorVersion = minor;
    }
    #endregion

    #region Custom functions
    public VersionCompareResultType CompareVersion(string latestVersion) {
        // 0.9.0 or more
        if (latestVersion.Length < 5) return VersionCompareResultType.Error;

        string[] arr = latestVersion.Split('.');

        // 0.9.0 or more
        if (arr.Length < 3) return VersionCompareResultType.Error;

        int intBuildVersion = int.Parse(arr[0]);
        int intMajorVersion = int.Parse(arr[1]);
        int intMinorVersion = int.Parse(arr[2]);

        // Only inequality is checked, so a lower remote number counts as a difference too. With
        // local 1.2.3, "1.3.0" gives HaveToDownload and "1.2.4" gives ShallYouDownload.
        if (this.buildVersion != intBuildVersion) {
            return VersionCompareResultType.HaveToDownload;
        } else if (this.majorVersion != intMajorVersion) {
            return VersionCompareResultType.HaveToDownload;
        } else if (this.minorVersion != intMinorVersion) {
            return VersionCompareResultType.ShallYouDownload;
        }

        return VersionCompareResultType.Ok;
    }
    #endregion
}
