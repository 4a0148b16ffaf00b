/*
 * Represents a reward result that is built from a comma-separated string and written out either as
 * a JSON object with result, reward and customerKey keys or as a one-line text summary.
 */
using System;
using Newtonsoft.Json.Linq;

using DallaRex.Utils;

namespace DallaRex.Result
{
    /**
	 * 广告结果，现场回调使用
	 */
    public class PwResult
    {
        /**
         * 奖励数量，如果为0，则表示不奖励
         */
        public double Reward { get; set; }
        public string CustomerKey { get; set; }

        public string Result { get; set; }

        public PwResult()
        {
        }

        /// <summary>
        /// Expects the form "customerKey,reward": for "abc,2.5", CustomerKey becomes "abc", Reward
        /// becomes 2.5 and Result becomes "success". With fewer than two parts, every property
        /// keeps its default. Parts after the second are ignored. A reward part that is not a
        /// number makes Double.Parse throw, and a null string throws on Split.
        /// </summary>
        public PwResult(string para)
        {
            string[] parts = para.Split(',');
            if (parts.Length >= 2)
            {
                this.Reward = Double.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture);
                this.CustomerKey = parts[0];
                this.Result = "success";
            }
        }

        public string ToJsonString()
        {
            return ToJsonObject().ToString();
        }

        private JObject ToJsonObject()
        {
            JObject dict = new JObject();
            dict.Add("result", Result);
            dict.Add("reward", Reward);
            dict.Add("customerKey", CustomerKey);
            return dict;
        }

        public override string ToString()
        {
            return string.Format("Result={0},customerKey={1}，reward={2}", Result, CustomerKey, Reward);
        }
    }
}
