/*
 * Holds assembly file names and the application's base directory; rootPath adds a backslash so
 * callers such as FileUtilities can put it directly before relative paths.
 */
using System;

namespace com.ixteRio.utils
{
    public class ApplicationInfo
    {
    	public const string CURIOSITY_PROVIDERS_ASSEMBLY = "CuriosityProviders.dll";
    	public const string CURIOSITY_UTILS_ASSEMBLY = "CuriosityUtils.dll";
    	public const string CURIOSITY_IPROVIDER_ASSEMBLY = "CuriosityIProvider.dll";
    	public static string rootDir = System.AppDomain.CurrentDomain.BaseDirectory;
        public static string rootPath = rootDir + "\\";
    }
}
