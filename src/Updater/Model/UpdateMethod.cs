/*
 * Flags for how a package is applied; Ignore is SkipIfExists | SkipIfNotExist (6), and no member
 * is 0.
 */
using System;

namespace Updater.Model
{
    /// <summary>
    /// 更新方式
    /// </summary>
    [Flags]
    public enum UpdateMethod
    {
        Always = 1,
        SkipIfExists = 2,
        SkipIfNotExist = 4,
        VersionCompare = 8,
        /// <summary>
        /// 忽略：文件存在与否都跳过
        /// </summary>
        Ignore = SkipIfExists | SkipIfNotExist
    }
}
