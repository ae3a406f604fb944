/*
 * Stores twenty-one untyped values, Campo1 through Campo21, each kept in a private object field.
 * Each value is reached through a pair of methods that share one name: calling the name with no
 * argument returns the field, and calling it with one argument replaces it. Every field starts
 * null and nothing checks or converts what is stored, so a reader must cast the result back to the
 * type the writer put in. Value types are boxed on the way in. Because these are methods rather
 * than properties and carry no JSON attributes, Json.NET default serialization finds no public
 * member to write.
 */
namespace ConvencoesColetivas
{
    public class ConvencaoColetivaValores
    {
        /// <summary>
        /// Getter for Campo1; it returns null until the one-argument overload has been called.
        /// </summary>
        public object Campo1() {
            return campo1;
        }

        /// <summary>
        /// Passing one argument selects this overload. A later call overwrites the earlier value,
        /// and passing null clears the slot.
        /// </summary>
        public void Campo1(object valor) {
            campo1 = valor;
        }

        public object Campo2() {
            return campo2;
        }

        public void Campo2(object valor) {
            campo2 = valor;
        }

        public object Campo3() {
            return campo3;
        }

        public void Campo3(object valor) {
            campo3 = valor;
        }

        public object Campo4() {
            return campo4;
        }

        public void Campo4(object valor) {
            campo4 = valor;
        }

        public object Campo5() {
            return campo5;
        }

        public void Campo5(object valor) {
            campo5 = valor;
        }

        public object Campo6() {
            return campo6;
        }

        public void Campo6(object valor) {
            campo6 = valor;
        }

        public object Campo7() {
            return campo7;
        }

        public void Campo7(object valor) {
            campo7 = valor;
        }

        public object Campo8() {
            return campo8;
        }

        public void Campo8(object valor) {
            campo8 = valor;
        }

        public object Campo9() {
            return campo9;
        }

        public void Campo9(object valor) {
            campo9 = valor;
        }

        /// <summary>
        /// Worked cast: after Campo10(5), Campo10() returns a boxed int, so (int)Campo10() gives 5
        /// while (long)Campo10() throws InvalidCastException, because unboxing needs the exact
        /// stored type.
        /// </summary>
        public object Campo10() {
            return campo10;
        }

        public void Campo10(object valor) {
            campo10 = valor;
        }

        public object Campo11() {
            return campo11;
        }

        public void Campo11(object valor) {
            campo11 = valor;
        }

        public object Campo12() {
            return campo12;
        }

        public void Campo12(object valor) {
            campo12 = valor;
        }

        public object Campo13() {
            return campo13;
        }

        public void Campo13(object valor) {
            campo13 = valor;
        }

        public object Campo14() {
            return campo14;
        }

        public void Campo14(object valor) {
            campo14 = valor;
        }

        public object Campo15() {
            return campo15;
        }

        public void Campo15(object valor) {
            campo15 = valor;
        }

        public object Campo16() {
            return campo16;
        }

        public void Campo16(object valor) {
            campo16 = valor;
        }

        public object Campo17() {
            return campo17;
        }

        public void Campo17(object valor) {
            campo17 = valor;
        }

        public object Campo18() {
            return campo18;
        }

        public void Campo18(object valor) {
            campo18 = valor;
        }

        public object Campo19() {
            return campo19;
        }

        public void Campo19(object valor) {
            campo19 = valor;
        }

        public object Campo20() {
            return campo20;
        }

        public void Campo20(object valor) {
            campo20 = valor;
        }

        /// <summary>
        /// Campo21 is the last pair. Adding a slot means writing a new getter, setter and field,
        /// because nothing here indexes the slots by number.
        /// </summary>
        public object Campo21() {
            return campo21;
        }

        public void Campo21(object valor) {
            campo21 = valor;
        }

        /// <summary>
        /// There is one field per pair and no state is shared between slots, so writing one slot
        /// never changes another.
        /// </summary>
        private object campo1;
        private object campo2;
        private object campo3;
        private object campo4;
        private object campo5;
        private object campo6;
        private object campo7;
        private object campo8;
        private object campo9;
        private object campo10;
        private object campo11;
        private object campo12;
        private object campo13;
        private object campo14;
        private object campo15;
        private object campo16;
        private object campo17;
        private object campo18;
        private object campo19;
        private object campo20;
        private object campo21;
    }
}
