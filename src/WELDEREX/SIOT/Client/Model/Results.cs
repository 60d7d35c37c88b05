using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace WELDEREX.SIOT.Client.Model
{
    /// <summary>
    /// 带内容的结果
    /// </summary>
    /// <typeparam name="T">内容类型</typeparam>
    public class SiotContentResult<T>
    {
        /// <summary>
        /// 结果码
        /// </summary>
        public SiotCodeResult Code { set; get; }

        /// <summary>
        /// 内容
        /// </summary>
        public T Content { set; get; }
    }

    /// <summary>
    /// 读写结果
    /// </summary>
    /// <typeparam name="T">内容类型</typeparam>
    public class SiotReadWriteResult<T>
    {
        /// <summary>
        /// 读写结果码
        /// </summary>
        public SiotReadWriteCodeResult Code { set; get; }

        /// <summary>
        /// 内容
        /// </summary>
        public T Content { set; get; }
    }

    /// <summary>
    /// 网关基础信息
    /// </summary>
    public class SiotInfo
    {
        /// <summary>
        /// 网关SN
        /// </summary>
        public string SN { set; get; }

        /// <summary>
        /// 网关Ip
        /// </summary>
        public string IP { set; get; }

        /// <summary>
        /// 软件版本
        /// </summary>
        public string Version { set; get; }

        /// <summary>
        /// 是否永久授权
        /// </summary>
        public bool AuthPermanent { set; get; }

        /// <summary>
        /// 授权时间，未授权为DateTime.MinValue
        /// </summary>
        public DateTime AuthTime { set; get; }

        /// <summary>
        /// 授权值
        /// </summary>
        public ulong AuthValue { set; get; }
    }

    /// <summary>
    /// 标签值
    /// </summary>
    public class SiotTagValue
    {
        /// <summary>
        /// 值
        /// </summary>
        [JsonProperty("value")]
        public string Value { set; get; }

        /// <summary>
        /// 数据质量
        /// </summary>
        [JsonProperty("quality")]
        public SiotTagDataQuality Quality { set; get; }
    }

    /// <summary>
    /// 订阅响应体
    /// </summary>
    public class SubscribeResponseData
    {
        /// <summary>
        /// 结果码
        /// </summary>
        [JsonProperty("code")]
        public SiotReadWriteCodeResult Code { set; get; }

        /// <summary>
        /// 每个标签的订阅结果
        /// </summary>
        public IDictionary<string, SioSubscribeCodeResult> results { set; get; }
    }
}
