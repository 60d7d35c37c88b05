namespace WELDEREX.SIOT.Client.Model
{
    /// <summary>
    /// 通用结果码
    /// </summary>
    public enum SiotCodeResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success = 0,
        /// <summary>
        /// 失败
        /// </summary>
        Failed = 1,
    }

    /// <summary>
    /// 读写结果码
    /// </summary>
    public enum SiotReadWriteCodeResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success = 0,
        /// <summary>
        /// 失败
        /// </summary>
        Failed = 1,
    }

    /// <summary>
    /// 重启结果码
    /// </summary>
    public enum SiotRestartCodeResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success = 0,
        /// <summary>
        /// 失败
        /// </summary>
        Failed = 1,
    }

    /// <summary>
    /// 重启状态码
    /// </summary>
    public enum SiotRestartStatusCodeResult
    {
        /// <summary>
        /// 重启完成
        /// </summary>
        Finished = 0,
        /// <summary>
        /// 重启中
        /// </summary>
        Restarting = 1,
    }

    /// <summary>
    /// 订阅结果码
    /// </summary>
    public enum SioSubscribeCodeResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success = 0,
        /// <summary>
        /// 标签不存在
        /// </summary>
        TagNotFound = 1,
    }

    /// <summary>
    /// 标签数据质量
    /// </summary>
    public enum SiotTagDataQuality
    {
        /// <summary>
        /// 好
        /// </summary>
        Good = 0,
        /// <summary>
        /// 坏
        /// </summary>
        Bad = 1,
    }

    /// <summary>
    /// 标签读取方式
    /// </summary>
    public enum SiotTagReadTagMode
    {
        /// <summary>
        /// 从缓存读取
        /// </summary>
        ByCache = 0,
        /// <summary>
        /// 从协议读取
        /// </summary>
        ByProtocol,
        /// <summary>
        /// 按PDU读取
        /// </summary>
        ByPdu,
    }
}
