/*
 * Data-contract model of license status as a severity level plus an optional description.
 */
using System;
using System.Runtime.Serialization;

namespace VeldeVio.Application.Models
{
    [DataContract]
    public class LicenseData : ICloneable
    {
        [DataContract]
        public enum State
        {
            [EnumMember] OK,
            [EnumMember] INFO,
            [EnumMember] WARNING,
            [EnumMember] ERROR
        }

        [DataMember] public State state;
        [DataMember] public string? stateDescription;

        /// <summary>
        /// MemberwiseClone makes a shallow copy; both fields are an enum and an immutable string,
        /// so the copy is fully independent.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
