/*
 * Numeric exit codes for the build process, one per failure, all between 6000 and 6011.
 */
namespace Caffeine.Editor.Build.Process
{
    public enum ExitCodes
    {
        SceneNotFound = 6000,
        /// <summary>
        /// Listed second but numbered 6011, after 6010; its explicit value, not its position, sets
        /// its code.
        /// </summary>
        SceneInvalidOrFailedToLoad = 6011,
        NodeMissing = 6001,
        AssemblyTagInvalid = 6002,
        AssemblyFailedToUpload = 6003,
        AssetBundleFailedToUpload = 6004,
        FailedAssetBundleCreation = 6005,
        AssetBundleTagInvalid = 6006,
        BundleOrAssemblyFailedUpload = 6007,
        ExceptionWithPackageImportProcess = 6008,
        ExceptionWithBuildUploadProcess = 6009,
        ExceptionWithProcessingBuildingPackagedScene = 6010
    }
}
