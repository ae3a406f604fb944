using System;

namespace RENRATOR.InvoiceEvents.Domain.ValueObjects
{
    /// <summary>
    /// Value object that represents a SEFAZ event return code (cStat).
    /// </summary>
    public sealed class ReturnCode : IEquatable<ReturnCode>
    {
        /// <summary>
        /// Return code value.
        /// </summary>
        public string Code { get; }

        /// <summary>
        /// Return code description.
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// Creates a new instance of ReturnCode.
        /// </summary>
        public ReturnCode(string code, string description)
        {
            // The code is stored as given, without trimming. Comparisons are exact strings, so "
            // 135" is not IsSuccess.
            if (string.IsNullOrWhiteSpace(code))
                throw new ArgumentException("Code cannot be null or empty.", nameof(code));

            if (description == null)
                throw new ArgumentException("Description cannot be null.", nameof(description));

            Code = code;
            Description = description;
        }

        /// <summary>
        /// Indicates whether the code represents a successful event registration.
        /// </summary>
        public bool IsSuccess => Code == "135" || Code == "136";

        /// <summary>
        /// Indicates whether the code represents batch processed (cStat 128).
        /// </summary>
        public bool IsBatchProcessed => Code == "128";

        /// <summary>
        /// Indicates whether the code represents an event rejection.
        /// </summary>
        public bool IsRejection
        {
            get
            {
                // A non-numeric code is never a rejection.
                if (!int.TryParse(Code, out var codeNum))
                    return false;

                // All ranges are inclusive. 128, 135 and 136 fall outside them, so success,
                // batch-processed and rejection never overlap.
                return (codeNum >= 203 && codeNum <= 252) ||
                       codeNum == 408 ||
                       codeNum == 466 ||
                       (codeNum >= 489 && codeNum <= 490) ||
                       codeNum == 494 ||
                       (codeNum >= 572 && codeNum <= 578) ||
                       (codeNum >= 614 && codeNum <= 619) ||
                       (codeNum >= 1096 && codeNum <= 1112);
            }
        }

        /// <summary>
        /// Checks equality with another ReturnCode.
        /// </summary>
        public bool Equals(ReturnCode other)
        {
            if (other == null) return false;
            // Equality includes the description, so the same code with different text is not
            // equal.
            return Code == other.Code && Description == other.Description;
        }

        /// <summary>
        /// Checks equality with an object.
        /// </summary>
        public override bool Equals(object obj) => Equals(obj as ReturnCode);

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        public override int GetHashCode() => Code.GetHashCode() * 397 ^ Description.GetHashCode();

        /// <summary>
        /// Returns a string representation of this instance.
        /// </summary>
        public override string ToString() => $"{Code} - {Description}";
    }
}
