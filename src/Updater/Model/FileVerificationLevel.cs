/*
 * Flags that combine checks on an updated file, e.g. Hash | Size = 6; None is 0.
 */
using System;

namespace Updater.Model
{
    /// <summary>
    /// 文件验证方式
    /// </summary>
    [Flags]
    public enum FileVerificationLevel
    {
        None = 0,
        Version = 1,
        Hash = 2,
        Size = 4
    }
}
