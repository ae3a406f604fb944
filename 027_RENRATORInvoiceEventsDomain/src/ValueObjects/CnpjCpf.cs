using System;

namespace RENRATOR.InvoiceEvents.Domain.ValueObjects
{
    /// <summary>
    /// Value object for CNPJ/CPF with validation.
    /// </summary>
    public class CnpjCpf
    {
        /// <summary>
        /// The document value (14 digits for CNPJ, 11 for CPF).
        /// </summary>
        public string Value { get; }

        /// <summary>
        /// Indicates if this is a CNPJ (14 digits).
        /// </summary>
        public bool IsCnpj => Value.Length == 14;

        /// <summary>
        /// Indicates if this is a CPF (11 digits).
        /// </summary>
        public bool IsCpf => Value.Length == 11;

        /// <summary>
        /// Creates a new instance of CnpjCpf with validation.
        /// </summary>
        /// <param name="value">CNPJ (14 digits) or CPF (11 digits).</param>
        /// <exception cref="ArgumentException">If value is not a valid CNPJ or CPF.</exception>
        public CnpjCpf(string value)
        {
            if (string.IsNullOrEmpty(value))
                throw new ArgumentException("CNPJ/CPF value cannot be null or empty.", nameof(value));

            // Only ASCII 0-9 are accepted, so the length test below counts digits. Formatted input
            // with dots, slashes or dashes is rejected, not stripped.
            if (!IsNumeric(value))
                throw new ArgumentException("CNPJ/CPF must contain only digits.", nameof(value));

            // The length alone decides CNPJ or CPF. Any length other than 14 or 11 throws.
            if (value.Length == 14)
            {
                if (!ValidateCnpj(value))
                    throw new ArgumentException("Invalid CNPJ: verification digits do not match.", nameof(value));
            }
            else if (value.Length == 11)
            {
                if (!ValidateCpf(value))
                    throw new ArgumentException("Invalid CPF: verification digits do not match.", nameof(value));
            }
            else
            {
                throw new ArgumentException("CNPJ must have 14 digits or CPF must have 11 digits.", nameof(value));
            }

            Value = value;
        }

        /// <summary>
        /// Validates if the string contains only numeric characters.
        /// </summary>
        private static bool IsNumeric(string value)
        {
            foreach (var c in value)
            {
                if (c < '0' || c > '9')
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Checks if all characters are the same (e.g., "11111111111111").
        /// </summary>
        private static bool IsAllSameDigits(string value)
        {
            var first = value[0];
            for (int i = 1; i < value.Length; i++)
            {
                if (value[i] != first)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Validates CNPJ using the verification digit algorithm.
        /// </summary>
        private static bool ValidateCnpj(string cnpj)
        {
            // Numbers made of one repeated digit are rejected before the checksum is computed.
            if (IsAllSameDigits(cnpj))
                return false;

            // The first check digit is computed from the 12 base digits with weights 5..2 then
            // 9..2. A remainder below 2 gives 0; any other remainder gives 11 minus the remainder.
            var weights = new[] { 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 };
            var sum = 0;

            for (int i = 0; i < 12; i++)
                sum += (cnpj[i] - '0') * weights[i];

            var remainder = sum % 11;
            var digit1 = remainder < 2 ? 0 : 11 - remainder;

            if (cnpj[12] - '0' != digit1)
                return false;

            // The second check digit covers 13 digits, including the first check digit, with the
            // weights shifted to start at 6.
            weights = new[] { 6, 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 };
            sum = 0;

            for (int i = 0; i < 13; i++)
                sum += (cnpj[i] - '0') * weights[i];

            remainder = sum % 11;
            var digit2 = remainder < 2 ? 0 : 11 - remainder;

            return cnpj[13] - '0' == digit2;
        }

        /// <summary>
        /// Validates CPF using the verification digit algorithm.
        /// </summary>
        private static bool ValidateCpf(string cpf)
        {
            if (IsAllSameDigits(cpf))
                return false;

            var sum = 0;
            // The 9 base digits are weighted 10 down to 2. For example, a sum of 100 leaves
            // remainder 1, so the digit is 0.
            for (int i = 0; i < 9; i++)
                sum += (cpf[i] - '0') * (10 - i);

            var remainder = sum % 11;
            var digit1 = remainder < 2 ? 0 : 11 - remainder;

            if (cpf[9] - '0' != digit1)
                return false;

            sum = 0;
            // The second check digit covers 10 digits, including the first check digit, weighted
            // 11 down to 2.
            for (int i = 0; i < 10; i++)
                sum += (cpf[i] - '0') * (11 - i);

            remainder = sum % 11;
            var digit2 = remainder < 2 ? 0 : 11 - remainder;

            return cpf[10] - '0' == digit2;
        }
    }
}
