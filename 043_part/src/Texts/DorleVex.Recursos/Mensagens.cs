namespace DorleVex.Recursos
{
/// <summary>
/// Hidden string table DorleVex.Recursos.Mensagens (texts, SQL, names its callers read), in the form of the
/// project's other tables: each accessor reads its slot of hc, and hd only when the slot is null.
/// The data resource is not part of the project, and where each entry lies in it is not known
/// (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
/// Entry 102 is read only by a class written for the project (DorleVex.Conversao.Conexao): it is
/// not one of the product's hidden values but a value the project does not have, so hv fails plainly.
/// </summary>
internal static partial class Mensagens
{
    public static string MENSAGEM_189 => hc[0] ?? hd(0, 0, 0);
    public static string MENSAGEM_188 => hc[1] ?? hd(1, 0, 0);
    public static string MENSAGEM_191 => hc[2] ?? hd(2, 0, 0);
    public static string MENSAGEM_193 => hc[3] ?? hd(3, 0, 0);
    public static string MENSAGEM_536 => hc[4] ?? hd(4, 0, 0);
    public static string MENSAGEM_150 => hc[5] ?? hd(5, 0, 0);
    public static string ERRO_BUSCAR_TIPO_RETORNO => hc[6] ?? hd(6, 0, 0);
    public static string MENSAGEM_151 => hc[7] ?? hd(7, 0, 0);
    public static string MENSAGEM_211 => hc[8] ?? hd(8, 0, 0);
    public static string MENSAGEM_240 => hc[9] ?? hd(9, 0, 0);
    public static string MENSAGEM_168 => hc[10] ?? hd(10, 0, 0);
    public static string MENSAGEM_236 => hc[11] ?? hd(11, 0, 0);
    public static string MENSAGEM_169 => hc[12] ?? hd(12, 0, 0);
    public static string MENSAGEM_LOTE_PREDEFINIDO => hc[13] ?? hd(13, 0, 0);
    public static string MENSAGEM_173 => hc[14] ?? hd(14, 0, 0);
    public static string MENSAGEM_174 => hc[15] ?? hd(15, 0, 0);
    public static string MENSAGEM_11 => hc[16] ?? hd(16, 0, 0);
    public static string MENSAGEM_45 => hc[17] ?? hd(17, 0, 0);
    public static string MENSAGEM_101 => hc[18] ?? hd(18, 0, 0);
    public static string MENSAGEM_123 => hc[19] ?? hd(19, 0, 0);
    public static string MENSAGEM_201 => hc[20] ?? hd(20, 0, 0);
    public static string MENSAGEM_200 => hc[21] ?? hd(21, 0, 0);
    public static string MENSAGEM_198 => hc[22] ?? hd(22, 0, 0);
    public static string MENSAGEM_202 => hc[23] ?? hd(23, 0, 0);
    public static string MENSAGEM_199 => hc[24] ?? hd(24, 0, 0);
    public static string MENSAGEM_208 => hc[25] ?? hd(25, 0, 0);
    public static string MENSAGEM_206 => hc[26] ?? hd(26, 0, 0);
    public static string MENSAGEM_133 => hc[27] ?? hd(27, 0, 0);
    public static string MENSAGEM_197 => hc[28] ?? hd(28, 0, 0);
    public static string MENSAGEM_RETORNO_PADRAO => hc[29] ?? hd(29, 0, 0);
    public static string MENSAGEM_218 => hc[30] ?? hd(30, 0, 0);
    public static string MENSAGEM_205 => hc[31] ?? hd(31, 0, 0);
    public static string MENSAGEM_35 => hc[32] ?? hd(32, 0, 0);
    public static string MENSAGEM_209 => hc[33] ?? hd(33, 0, 0);
    public static string MENSAGEM_215 => hc[34] ?? hd(34, 0, 0);
    public static string MENSAGEM_214 => hc[35] ?? hd(35, 0, 0);
    public static string MENSAGEM_228 => hc[36] ?? hd(36, 0, 0);
    public static string MENSAGEM_219 => hc[37] ?? hd(37, 0, 0);
    public static string MENSAGEM_221 => hc[38] ?? hd(38, 0, 0);
    public static string MENSAGEM_222 => hc[39] ?? hd(39, 0, 0);
    public static string MENSAGEM_224 => hc[40] ?? hd(40, 0, 0);
    public static string MENSAGEM_225 => hc[41] ?? hd(41, 0, 0);
    public static string MENSAGEM_226 => hc[42] ?? hd(42, 0, 0);
    public static string MENSAGEM_227 => hc[43] ?? hd(43, 0, 0);
    public static string MENSAGEM_220 => hc[44] ?? hd(44, 0, 0);
    public static string MENSAGEM_212 => hc[45] ?? hd(45, 0, 0);
    public static string MENSAGEM_203 => hc[46] ?? hd(46, 0, 0);
    public static string MENSAGEM_242 => hc[47] ?? hd(47, 0, 0);
    public static string MENSAGEM_50 => hc[48] ?? hd(48, 0, 0);
    public static string MENSAGEM_51 => hc[49] ?? hd(49, 0, 0);
    public static string MENSAGEM_210 => hc[50] ?? hd(50, 0, 0);
    public static string MENSAGEM_243 => hc[51] ?? hd(51, 0, 0);
    public static string MENSAGEM_216 => hc[52] ?? hd(52, 0, 0);
    public static string MENSAGEM_229 => hc[53] ?? hd(53, 0, 0);
    public static string MENSAGEM_63 => hc[54] ?? hd(54, 0, 0);
    public static string MENSAGEM_230 => hc[55] ?? hd(55, 0, 0);
    public static string MENSAGEM_213 => hc[56] ?? hd(56, 0, 0);
    public static string MENSAGEM_231 => hc[57] ?? hd(57, 0, 0);
    public static string MENSAGEM_239 => hc[58] ?? hd(58, 0, 0);
    public static string MENSAGEM_244 => hc[59] ?? hd(59, 0, 0);
    public static string MENSAGEM_232 => hc[60] ?? hd(60, 0, 0);
    public static string MENSAGEM_241 => hc[61] ?? hd(61, 0, 0);
    public static string MENSAGEM_235 => hc[62] ?? hd(62, 0, 0);
    public static string MENSAGEM_233 => hc[63] ?? hd(63, 0, 0);
    public static string MENSAGEM_237 => hc[64] ?? hd(64, 0, 0);
    public static string MENSAGEM_204 => hc[65] ?? hd(65, 0, 0);
    public static string MENSAGEM_217 => hc[66] ?? hd(66, 0, 0);
    public static string MENSAGEM_195 => hc[67] ?? hd(67, 0, 0);
    public static string MENSAGEM_245 => hc[68] ?? hd(68, 0, 0);
    public static string MENSAGEM_246 => hc[69] ?? hd(69, 0, 0);
    public static string MENSAGEM_247 => hc[70] ?? hd(70, 0, 0);
    public static string MENSAGEM_248 => hc[71] ?? hd(71, 0, 0);
    public static string MENSAGEM_249 => hc[72] ?? hd(72, 0, 0);
    public static string MENSAGEM_250 => hc[73] ?? hd(73, 0, 0);
    public static string MENSAGEM_251 => hc[74] ?? hd(74, 0, 0);
    public static string MENSAGEM_252 => hc[75] ?? hd(75, 0, 0);
    public static string MENSAGEM_253 => hc[76] ?? hd(76, 0, 0);
    public static string MENSAGEM_254 => hc[77] ?? hd(77, 0, 0);
    public static string MENSAGEM_255 => hc[78] ?? hd(78, 0, 0);
    public static string MENSAGEM_256 => hc[79] ?? hd(79, 0, 0);
    public static string MENSAGEM_CONSULTA_TRANSPORTADORA => hc[80] ?? hd(80, 0, 0);
    public static string MENSAGEM_CONSULTA_BANCO_DE_DADOS => hc[81] ?? hd(81, 0, 0);
    public static string MENSAGEM_ERRO_TRANSPORTADORA => hc[82] ?? hd(82, 0, 0);
    public static string MENSAGEM_ERRO_BANCO_DE_DADOS => hc[83] ?? hd(83, 0, 0);
    public static string MENSAGEM_257 => hc[84] ?? hd(84, 0, 0);
    public static string MENSAGEM_223 => hc[85] ?? hd(85, 0, 0);
    public static string MENSAGEM_100 => hc[86] ?? hd(86, 0, 0);
    public static string MENSAGEM_258 => hc[87] ?? hd(87, 0, 0);
    public static string MENSAGEM_259 => hc[88] ?? hd(88, 0, 0);
    public static string MENSAGEM_157 => hc[89] ?? hd(89, 0, 0);
    public static string MENSAGEM_260 => hc[90] ?? hd(90, 0, 0);
    public static string MENSAGEM_261 => hc[91] ?? hd(91, 0, 0);
    public static string MENSAGEM_262 => hc[92] ?? hd(92, 0, 0);
    public static string MENSAGEM_263 => hc[93] ?? hd(93, 0, 0);
    public static string MENSAGEM_264 => hc[94] ?? hd(94, 0, 0);
    public static string MENSAGEM_265 => hc[95] ?? hd(95, 0, 0);
    public static string MENSAGEM_266 => hc[96] ?? hd(96, 0, 0);
    public static string MENSAGEM_54 => hc[97] ?? hd(97, 0, 0);
    public static string MENSAGEM_267 => hc[98] ?? hd(98, 0, 0);
    public static string MENSAGEM_268 => hc[99] ?? hd(99, 0, 0);
    public static string MENSAGEM_170 => hc[100] ?? hd(100, 0, 0);
    public static string MENSAGEM_102 => hc[101] ?? hd(101, 0, 0);
    public static string MENSAGEM_RETORNO_EVENTO => hv(102);

    private static readonly string[] hc = new string[103];

    private static string hd(int index, int start, int length)
    {
        if (typeof(Mensagens).Assembly.GetManifestResourceStream("DorleVex.Recursos.Mensagens") == null)
            throw new System.Resources.MissingManifestResourceException("Tabela de textos DorleVex.Recursos.Mensagens: o recurso de dados da entrada " + index + " não faz parte do projeto.");
        throw new System.NotSupportedException("Tabela de textos DorleVex.Recursos.Mensagens: a codificação do recurso não é conhecida.");
    }

    private static string hv(int index)
    {
        throw new System.NotSupportedException("DorleVex.Recursos.Mensagens: o valor " + index + " (SQL, nome ou texto) não faz parte do projeto.");
    }
}
}
