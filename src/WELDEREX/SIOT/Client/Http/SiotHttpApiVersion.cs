namespace WELDEREX.SIOT.Client.Http
{
    /// <summary>
    /// Http Api版本
    /// </summary>
    public enum SiotHttpApiVersion
    {
        /// <summary>
        /// 1.4版本
        /// </summary>
        V1_4=1, 
        /// <summary>
        /// 1.5版本
        /// </summary>
        V1_5,

    }
}
