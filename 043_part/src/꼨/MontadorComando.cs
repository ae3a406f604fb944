/*
 * Builds one text by appending twelve a.gv fragments in a fixed order and returning it. Nothing is
 * inserted between the fragments, so reordering or removing an Append changes the resulting text.
 */
using System.Text;

namespace 꼨
{
    public class MontadorComando
    {
        public static string Montar()
        {
            StringBuilder comando = new StringBuilder();

            comando.Append(a.gv.꼻꽯());
            comando.Append(a.gv.꼫꼢());
            comando.Append(a.gv.꼫꾏());
            comando.Append(a.gv.꼫꽈());
            comando.Append(a.gv.꽄꽞());
            comando.Append(a.gv.꼫꾓());
            comando.Append(a.gv.꽤꽀());
            comando.Append(a.gv.꽤꽫());
            comando.Append(a.gv.꽄꽏());
            comando.Append(a.gv.꽤꼻());
            comando.Append(a.gv.꽄꼝());
            comando.Append(a.gv.꽤꼨());

            return comando.ToString();
        }

    }
}
