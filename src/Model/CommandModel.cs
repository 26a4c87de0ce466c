/*
 * Shape of the JSON purchase request the game page sends, bound by property name.
 */
using System.Runtime.Serialization;

namespace SeldaLor.Model
{
    [DataContract]
    sealed class CommandModel
    {
        [DataMember]
        public string Comment { get; set; }
        [DataMember]
        public string DigitalGoodsKey { get; set; }
        [DataMember]
        public string CallbackId { get; set; }
        /// <summary>
        /// The value "1" sets IsOnlyShowMSPay on the store command.
        /// </summary>
        [DataMember]
        public string OnlyMS { get; set; }
        [DataMember]
        public int PlayerLevel { get; set; }
    }
}
