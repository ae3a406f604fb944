using System;
using System.Linq;

namespace RENRATOR.InvoiceEvents.Domain.ValueObjects
{
    /// <summary>
    /// Value object that represents a NFe access key (44 digits).
    /// </summary>
    public sealed class ChaveAcesso : IEquatable<ChaveAcesso>
    {
        /// <summary>
        /// Access key value (44 digits).
        /// </summary>
        public string Value { get; }

        /// <summary>
        /// Creates a new instance of ChaveAcesso with validation.
        /// </summary>
        /// <param name="value">Access key (44 digits).</param>
        /// <exception cref="ArgumentException">If value is not a valid access key.</exception>
        public ChaveAcesso(string value)
        {
            if (string.IsNullOrEmpty(value))
                throw new ArgumentException("Chave de acesso cannot be null or empty.", nameof(value));

            if (value.Length != 44)
                throw new ArgumentException("Chave de acesso must be exactly 44 digits.", nameof(value));

            if (!value.All(char.IsDigit))
                throw new ArgumentException("Chave de acesso must contain only digits.", nameof(value));

            if (!IsValidCheckDigit(value))
                throw new ArgumentException("Chave de acesso has an invalid check digit (modulo 11).", nameof(value));

            Value = value;
        }

        /// <summary>
        /// Validates the access key check digit using the modulo 11 algorithm.
        /// </summary>
        private static bool IsValidCheckDigit(string chave)
        {
            // The first 43 digits are the body and the 44th is the informed check digit. The
            // checks in the constructor guarantee this split and the parse.
            var tdoc = chave.Substring(0, 43);
            var dvInformado = int.Parse(chave.Substring(43, 1));

            var peso = 2;
            var soma = 0;

            // Weights run from 2 to 9, starting at the rightmost body digit and moving left, then
            // restart at 2 after 9.
            for (var i = tdoc.Length - 1; i >= 0; i--)
            {
                soma += (tdoc[i] - '0') * peso;

                peso++;

                if (peso > 9)
                    peso = 2;
            }

            var calculo = soma % 11;
            // A remainder of 0 or 1 gives check digit 0. Any other remainder gives 11 minus the
            // remainder, so a remainder of 3 gives 8.
            var dv = calculo < 2 ? 0 : 11 - calculo;

            return dv == dvInformado;
        }

        /// <summary>
        /// Implicit conversion from ChaveAcesso to string.
        /// </summary>
        public static implicit operator string(ChaveAcesso chave) => chave.Value;

        /// <inheritdoc />
        public bool Equals(ChaveAcesso other)
        {
            if (other == null) return false;
            return Value == other.Value;
        }

        /// <inheritdoc />
        public override bool Equals(object obj) => Equals(obj as ChaveAcesso);

        /// <inheritdoc />
        public override int GetHashCode() => Value.GetHashCode();

        /// <inheritdoc />
        public override string ToString() => Value;
    }
}
