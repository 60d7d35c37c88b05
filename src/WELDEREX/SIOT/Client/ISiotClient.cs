namespace WELDEREX.SIOT.Client
{
    /// <summary>
    /// SIOT客户端
    /// </summary>
    public interface ISiotClient { }

    /// <summary>
    /// SIOT配置客户端
    /// </summary>
    public interface ISiotConfigClient { }

    /// <summary>
    /// SIOT控制客户端
    /// </summary>
    public interface ISiotControlClient { }

    /// <summary>
    /// SIOT标签读写客户端
    /// </summary>
    public interface ISiotReadWriteClient { }

    /// <summary>
    /// SIOT调试客户端
    /// </summary>
    public interface ISiotDebugClient { }

    /// <summary>
    /// SIOT订阅客户端
    /// </summary>
    public interface ISiotSubscribeClient { }

    /// <summary>
    /// SIOT标签查询客户端
    /// </summary>
    public interface ISiotTagQueryClient { }
}
