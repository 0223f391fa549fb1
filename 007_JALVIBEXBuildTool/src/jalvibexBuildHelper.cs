/*
 * Fills placeholder tokens in build path and name templates with version, platform, revision,
 * product name and subfolder values, and checks whether a define or scene is listed in
 * jalvibexBuildInfo.Instance. The one-argument replace overload reads those values from the build
 * info and passes them to the full overload. The public static flags are shared mutable state.
 * Setting a Skip flag before a replace call puts a fixed word in place of the real value.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using JALVIBEX.BuildTool.ScriptableObjects;

namespace JALVIBEX.BuildTool
{
    public static class jalvibexBuildHelper
    {
        /// <summary>
        /// No token is a substring of another, so the order of the Replace chain cannot let one
        /// token cut into another.
        /// </summary>
        public const string BUILD_LOCATION_VERSION_REPLACE = "$v";
        public const string BUILD_LOCATION_FULL_VERSION_REPLACE = "$fv";
        public const string BUILD_LOCATION_PLATFORM_REPLACE = "$p";
        public const string BUILD_LOCATION_ANDROID_BUNDLE_VERSION_CODE_REPLACE = "$abvc";
        public const string BUILD_LOCATION_REVISION_REPLACE = "$r";
        public const string BUILD_PRODUCT_NAME_REPLACE = "$n";
        public const string BUILD_SUB_FOLDER_REPLACE = "$s";

        public static bool SkipVersionReplaceString = false;
        public static bool SkipPlatformReplaceString = false;
        public static bool SkipAndroidBundleVersionCodeReplaceString = false;

        public static bool IgnoreBuildErrors = false;

        public static string AdditionalCompilationDefines = "";

        public static string ReplaceStringWithVersionAndPlatform(string a_SourceString)
        {
            // Only this overload adds the "v" prefix. With bundle version 1.2, "$v" becomes
            // "v1.2", while "$fv" gets the full version unchanged.
            return ReplaceStringWithVersionAndPlatform(a_SourceString,
                "v" + jalvibexBuildInfo.Instance.BundleVersion,
                jalvibexBuildInfo.Instance.FullBuildVersion,
                jalvibexBuildInfo.Instance.BuildTargetGroupString,
                jalvibexBuildInfo.Instance.AndroidBundleVersionCode,
                jalvibexBuildInfo.Instance.VersionControlRevision,
                jalvibexBuildInfo.Instance.ProductName,
                jalvibexBuildInfo.Instance.BuildSubFolder);
        }


        public static string ReplaceStringWithVersionAndPlatform(string a_SourceString, string a_VersionString, string a_FullVersionString, string a_PlatformString,
            string a_AndroidBundleVersionCodeString, string a_RevisionString, string a_ProductName, string a_BuildSubFolder)
        {
            // The flags are read on every call. With this one set, "Game_$v" gives "Game_version".
            if (SkipVersionReplaceString)
            {
                a_VersionString = "version";
                a_FullVersionString = "fullversion";
            }
            if (SkipPlatformReplaceString)
                a_PlatformString = "platform";

            if (SkipAndroidBundleVersionCodeReplaceString)
                a_AndroidBundleVersionCodeString = "AndroidBundleVersionCode";

            // remove white space from the product name
            a_ProductName = Regex.Replace(a_ProductName, @"\s+", "");

            // Product name "My Game" goes in as "MyGame", because whitespace was stripped above.
            // Doubled slashes are then collapsed in one pass: "Builds/$p/$s/app" with platform
            // "Android" and an empty subfolder becomes "Builds/Android//app", then
            // "Builds/Android/app". Three slashes in a row only drop to two.
            return a_SourceString.Replace(BUILD_LOCATION_VERSION_REPLACE, a_VersionString)
                                       .Replace(BUILD_LOCATION_FULL_VERSION_REPLACE, a_FullVersionString)
                                       .Replace(BUILD_LOCATION_PLATFORM_REPLACE, a_PlatformString)
                                       .Replace(BUILD_LOCATION_ANDROID_BUNDLE_VERSION_CODE_REPLACE, a_AndroidBundleVersionCodeString)
                                       .Replace(BUILD_LOCATION_REVISION_REPLACE, a_RevisionString)
                                       .Replace(BUILD_PRODUCT_NAME_REPLACE, a_ProductName)
                                       .Replace(BUILD_SUB_FOLDER_REPLACE, a_BuildSubFolder)
                                       .Replace("//", "/")
                                       .Replace("\\\\", "\\");
        }

        public static bool HasDefine(string a_Define)
        {
            // Null or empty input returns false without reading the build info. Matching is exact
            // and case-sensitive.
            if (string.IsNullOrEmpty(a_Define))
                return false;

            for (int i = 0; i < jalvibexBuildInfo.Instance.OtherDefines.Length; ++i)
            {
                if (a_Define == jalvibexBuildInfo.Instance.OtherDefines[i])
                    return true;
            }                

            return false;
        }


        public static bool HasSceneInBuild(string a_SceneName)
        {
            if (string.IsNullOrEmpty(a_SceneName))
                return false;

            // Uses the same exact, case-sensitive linear match as HasDefine, against the
            // ScenesInBuild entries.
            for (int i = 0; i < jalvibexBuildInfo.Instance.ScenesInBuild.Length; ++i)
            {
                if (a_SceneName == jalvibexBuildInfo.Instance.ScenesInBuild[i])
                    return true;
            }

            return false;
        }
    }
}
