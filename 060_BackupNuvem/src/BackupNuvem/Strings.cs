/*
 * Serves a fixed table of text values from one shared UTF-8 byte array, decoding each value only
 * the first time it is asked for. Each public accessor names a slot in cache plus a byte offset
 * and length inside data. While that slot is still null, the accessor calls Decode, which converts
 * the byte range to a string, stores it in the slot and returns it; later calls return the stored
 * string without reading data again. The ranges sit end to end, each starting where the previous
 * one stops, and the last one ends at byte 8281. Both arrays must be assigned before any accessor
 * runs: data must hold at least 8281 bytes and cache at least 364 entries.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace BackupNuvem
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal partial class Strings
    {
        /// <summary>
        /// Holds every value's bytes back to back as UTF-8, with no separators or length prefixes;
        /// the offsets and lengths written into the accessors are the only record of where one
        /// value ends and the next begins. Its contents must not change once any slot has been
        /// filled, or that cached string will no longer match its bytes.
        /// </summary>
        internal static byte[] data;
        /// <summary>
        /// One slot per accessor, indexed 0 to 363, so the array needs at least 364 entries or the
        /// highest accessors throw IndexOutOfRangeException. Null means the slot has not been
        /// decoded yet. Setting a slot back to null makes its next call decode again from data.
        /// </summary>
        internal static string[] cache;

        /// <summary>
        /// Turns length bytes of data, starting at offset, into text and remembers that text in
        /// cache[index]. Offset and length count bytes, not characters, so a character stored as
        /// several UTF-8 bytes makes the string shorter than length. Bytes that are not valid UTF-8
        /// decode to the replacement character instead of throwing. If offset plus length runs past
        /// the end of data, GetString throws ArgumentOutOfRangeException before the slot is
        /// written, so the slot stays null.
        /// </summary>
        private static string Decode(int index, int offset, int length)
        {
            string s = Encoding.UTF8.GetString(data, offset, length);
            // Storing the result before returning is what lets the ?? in each accessor skip Decode
            // next time. If two threads ask for the same empty slot at once, both may decode and
            // both may write; they read the same bytes, so the later write stores an equal string.
            cache[index] = s;

            return s;
        }

        /// <summary>
        /// First range of the table: bytes 0 through 73 of data, 74 bytes in all, kept in slot 0.
        /// In every accessor the slot index, the number in the method name and the first argument
        /// to Decode are the same value.
        /// </summary>
        public static string String0()
        {
            // Decode never returns null, so after the first successful call this line only reads
            // cache[0]. Accessors do not depend on one another and can be called in any order.
            return cache[0] ?? Decode(0, 0, 74);
        }

        /// <summary>
        /// Starts at 74 because String0 stops there: 0 + 74 = 74. Its 129 bytes run through offset
        /// 202, so String2 begins at 203.
        /// </summary>
        public static string String1()
        {
            return cache[1] ?? Decode(1, 74, 129);
        }

        /// <summary>
        /// 74 + 129 = 203, and 203 + 50 = 253, which is where String3 starts.
        /// </summary>
        public static string String2()
        {
            return cache[2] ?? Decode(2, 203, 50);
        }

        /// <summary>
        /// Ranges sit back to back, so changing any length means shifting every later offset by the
        /// same amount. Here 253 + 14 = 267 is String4's start.
        /// </summary>
        public static string String3()
        {
            return cache[3] ?? Decode(3, 253, 14);
        }

        public static string String4()
        {
            return cache[4] ?? Decode(4, 267, 52);
        }

        public static string String5()
        {
            return cache[5] ?? Decode(5, 319, 14);
        }

        public static string String6()
        {
            return cache[6] ?? Decode(6, 333, 28);
        }

        /// <summary>
        /// Five bytes at 361 end at 365, and String8 picks up at 366.
        /// </summary>
        public static string String7()
        {
            return cache[7] ?? Decode(7, 361, 5);
        }

        public static string String8()
        {
            return cache[8] ?? Decode(8, 366, 40);
        }

        public static string String9()
        {
            return cache[9] ?? Decode(9, 406, 33);
        }

        /// <summary>
        /// A one-byte range always decodes to exactly one character: an ASCII byte maps to itself,
        /// and any other lone byte maps to the replacement character. 439 + 1 = 440 starts
        /// String11.
        /// </summary>
        public static string String10()
        {
            return cache[10] ?? Decode(10, 439, 1);
        }

        public static string String11()
        {
            return cache[11] ?? Decode(11, 440, 12);
        }

        public static string String12()
        {
            return cache[12] ?? Decode(12, 452, 10);
        }

        /// <summary>
        /// Two-byte range at 462; 462 + 2 = 464 is where String14 starts, another two-byte range
        /// that ends at 465.
        /// </summary>
        public static string String13()
        {
            return cache[13] ?? Decode(13, 462, 2);
        }

        public static string String14()
        {
            return cache[14] ?? Decode(14, 464, 2);
        }

        public static string String15()
        {
            return cache[15] ?? Decode(15, 466, 55);
        }

        /// <summary>
        /// 466 + 55 = 521, the start of this range; its 31 bytes end at 551.
        /// </summary>
        public static string String16()
        {
            return cache[16] ?? Decode(16, 521, 31);
        }

        public static string String17()
        {
            return cache[17] ?? Decode(17, 552, 33);
        }

        public static string String18()
        {
            return cache[18] ?? Decode(18, 585, 19);
        }

        public static string String19()
        {
            return cache[19] ?? Decode(19, 604, 33);
        }

        public static string String20()
        {
            return cache[20] ?? Decode(20, 637, 30);
        }

        public static string String21()
        {
            return cache[21] ?? Decode(21, 667, 17);
        }

        public static string String22()
        {
            return cache[22] ?? Decode(22, 684, 14);
        }

        public static string String23()
        {
            return cache[23] ?? Decode(23, 698, 9);
        }

        /// <summary>
        /// Two bytes at 707, so String25 starts at 709.
        /// </summary>
        public static string String24()
        {
            return cache[24] ?? Decode(24, 707, 2);
        }

        public static string String25()
        {
            return cache[25] ?? Decode(25, 709, 33);
        }

        public static string String26()
        {
            return cache[26] ?? Decode(26, 742, 27);
        }

        public static string String27()
        {
            return cache[27] ?? Decode(27, 769, 18);
        }

        /// <summary>
        /// 769 + 18 = 787; this range's 52 bytes lead to String29 at 839.
        /// </summary>
        public static string String28()
        {
            return cache[28] ?? Decode(28, 787, 52);
        }

        public static string String29()
        {
            return cache[29] ?? Decode(29, 839, 49);
        }

        public static string String30()
        {
            return cache[30] ?? Decode(30, 888, 21);
        }

        public static string String31()
        {
            return cache[31] ?? Decode(31, 909, 26);
        }

        public static string String32()
        {
            return cache[32] ?? Decode(32, 935, 24);
        }

        public static string String33()
        {
            return cache[33] ?? Decode(33, 959, 21);
        }

        public static string String34()
        {
            return cache[34] ?? Decode(34, 980, 34);
        }

        public static string String35()
        {
            return cache[35] ?? Decode(35, 1014, 27);
        }

        /// <summary>
        /// Two bytes at 1041 leave String37 starting at 1043.
        /// </summary>
        public static string String36()
        {
            return cache[36] ?? Decode(36, 1041, 2);
        }

        public static string String37()
        {
            return cache[37] ?? Decode(37, 1043, 18);
        }

        public static string String38()
        {
            return cache[38] ?? Decode(38, 1061, 23);
        }

        public static string String39()
        {
            return cache[39] ?? Decode(39, 1084, 20);
        }

        public static string String40()
        {
            return cache[40] ?? Decode(40, 1104, 29);
        }

        public static string String41()
        {
            return cache[41] ?? Decode(41, 1133, 26);
        }

        public static string String42()
        {
            return cache[42] ?? Decode(42, 1159, 27);
        }

        public static string String43()
        {
            return cache[43] ?? Decode(43, 1186, 26);
        }

        /// <summary>
        /// Like every accessor, this returns the same string object on each call once slot 44 is
        /// filled, so callers may compare by reference as well as by value.
        /// </summary>
        public static string String44()
        {
            return cache[44] ?? Decode(44, 1212, 26);
        }

        public static string String45()
        {
            return cache[45] ?? Decode(45, 1238, 24);
        }

        public static string String46()
        {
            return cache[46] ?? Decode(46, 1262, 21);
        }

        public static string String47()
        {
            return cache[47] ?? Decode(47, 1283, 34);
        }

        public static string String48()
        {
            return cache[48] ?? Decode(48, 1317, 11);
        }

        /// <summary>
        /// Single byte at 1328; String50 follows at 1329.
        /// </summary>
        public static string String49()
        {
            return cache[49] ?? Decode(49, 1328, 1);
        }

        /// <summary>
        /// 1329 + 18 = 1347, the start of String51.
        /// </summary>
        public static string String50()
        {
            return cache[50] ?? Decode(50, 1329, 18);
        }

        public static string String51()
        {
            return cache[51] ?? Decode(51, 1347, 16);
        }

        public static string String52()
        {
            return cache[52] ?? Decode(52, 1363, 47);
        }

        public static string String53()
        {
            return cache[53] ?? Decode(53, 1410, 41);
        }

        public static string String54()
        {
            return cache[54] ?? Decode(54, 1451, 33);
        }

        public static string String55()
        {
            return cache[55] ?? Decode(55, 1484, 18);
        }

        public static string String56()
        {
            return cache[56] ?? Decode(56, 1502, 36);
        }

        public static string String57()
        {
            return cache[57] ?? Decode(57, 1538, 33);
        }

        public static string String58()
        {
            return cache[58] ?? Decode(58, 1571, 29);
        }

        public static string String59()
        {
            return cache[59] ?? Decode(59, 1600, 27);
        }

        /// <summary>
        /// One of the longer ranges: 73 bytes from 1627 reach offset 1699, so String61 starts at
        /// 1700.
        /// </summary>
        public static string String60()
        {
            return cache[60] ?? Decode(60, 1627, 73);
        }

        public static string String61()
        {
            return cache[61] ?? Decode(61, 1700, 18);
        }

        public static string String62()
        {
            return cache[62] ?? Decode(62, 1718, 12);
        }

        /// <summary>
        /// String63, String64 and String65 are three one-byte ranges at 1730, 1731 and 1732;
        /// together they end just before String66's start at 1733.
        /// </summary>
        public static string String63()
        {
            return cache[63] ?? Decode(63, 1730, 1);
        }

        public static string String64()
        {
            return cache[64] ?? Decode(64, 1731, 1);
        }

        public static string String65()
        {
            return cache[65] ?? Decode(65, 1732, 1);
        }

        public static string String66()
        {
            return cache[66] ?? Decode(66, 1733, 13);
        }

        public static string String67()
        {
            return cache[67] ?? Decode(67, 1746, 4);
        }

        /// <summary>
        /// One byte at 1750; the next offset, 1751, is shared by two accessors.
        /// </summary>
        public static string String68()
        {
            return cache[68] ?? Decode(68, 1750, 1);
        }

        /// <summary>
        /// Zero-length range: GetString returns an empty, non-null string, so it is cached and
        /// skips Decode afterwards like any other slot. It uses no bytes, which is why String70
        /// also starts at 1751.
        /// </summary>
        public static string String69()
        {
            return cache[69] ?? Decode(69, 1751, 0);
        }

        /// <summary>
        /// 1751 + 0 = 1751; this range's 12 bytes end at 1762, so String71 starts at 1763.
        /// </summary>
        public static string String70()
        {
            return cache[70] ?? Decode(70, 1751, 12);
        }

        public static string String71()
        {
            return cache[71] ?? Decode(71, 1763, 10);
        }

        public static string String72()
        {
            return cache[72] ?? Decode(72, 1773, 1);
        }

        public static string String73()
        {
            return cache[73] ?? Decode(73, 1774, 7);
        }

        public static string String74()
        {
            return cache[74] ?? Decode(74, 1781, 7);
        }

        public static string String75()
        {
            return cache[75] ?? Decode(75, 1788, 4);
        }

        public static string String76()
        {
            return cache[76] ?? Decode(76, 1792, 14);
        }

        public static string String77()
        {
            return cache[77] ?? Decode(77, 1806, 13);
        }

        public static string String78()
        {
            return cache[78] ?? Decode(78, 1819, 19);
        }

        public static string String79()
        {
            return cache[79] ?? Decode(79, 1838, 9);
        }

        public static string String80()
        {
            return cache[80] ?? Decode(80, 1847, 17);
        }

        /// <summary>
        /// 1864 + 42 = 1906, the start of String82.
        /// </summary>
        public static string String81()
        {
            return cache[81] ?? Decode(81, 1864, 42);
        }

        public static string String82()
        {
            return cache[82] ?? Decode(82, 1906, 25);
        }

        public static string String83()
        {
            return cache[83] ?? Decode(83, 1931, 4);
        }

        public static string String84()
        {
            return cache[84] ?? Decode(84, 1935, 39);
        }

        public static string String85()
        {
            return cache[85] ?? Decode(85, 1974, 37);
        }

        public static string String86()
        {
            return cache[86] ?? Decode(86, 2011, 16);
        }

        public static string String87()
        {
            return cache[87] ?? Decode(87, 2027, 9);
        }

        public static string String88()
        {
            return cache[88] ?? Decode(88, 2036, 17);
        }

        /// <summary>
        /// 106 bytes from 2053 end at 2158, so String90 begins at 2159. Because lengths count
        /// bytes, the decoded string may have fewer than 106 characters.
        /// </summary>
        public static string String89()
        {
            return cache[89] ?? Decode(89, 2053, 106);
        }

        public static string String90()
        {
            return cache[90] ?? Decode(90, 2159, 25);
        }

        public static string String91()
        {
            return cache[91] ?? Decode(91, 2184, 17);
        }

        public static string String92()
        {
            return cache[92] ?? Decode(92, 2201, 8);
        }

        public static string String93()
        {
            return cache[93] ?? Decode(93, 2209, 3);
        }

        public static string String94()
        {
            return cache[94] ?? Decode(94, 2212, 4);
        }

        public static string String95()
        {
            return cache[95] ?? Decode(95, 2216, 7);
        }

        public static string String96()
        {
            return cache[96] ?? Decode(96, 2223, 7);
        }

        public static string String97()
        {
            return cache[97] ?? Decode(97, 2230, 5);
        }

        public static string String98()
        {
            return cache[98] ?? Decode(98, 2235, 6);
        }

        public static string String99()
        {
            return cache[99] ?? Decode(99, 2241, 6);
        }

        /// <summary>
        /// 2247 + 5 = 2252, the start of String101.
        /// </summary>
        public static string String100()
        {
            return cache[100] ?? Decode(100, 2247, 5);
        }

        public static string String101()
        {
            return cache[101] ?? Decode(101, 2252, 6);
        }

        public static string String102()
        {
            return cache[102] ?? Decode(102, 2258, 27);
        }

        public static string String103()
        {
            return cache[103] ?? Decode(103, 2285, 30);
        }

        public static string String104()
        {
            return cache[104] ?? Decode(104, 2315, 12);
        }

        /// <summary>
        /// Single byte at 2327; String106 follows at 2328.
        /// </summary>
        public static string String105()
        {
            return cache[105] ?? Decode(105, 2327, 1);
        }

        public static string String106()
        {
            return cache[106] ?? Decode(106, 2328, 18);
        }

        public static string String107()
        {
            return cache[107] ?? Decode(107, 2346, 33);
        }

        public static string String108()
        {
            return cache[108] ?? Decode(108, 2379, 22);
        }

        public static string String109()
        {
            return cache[109] ?? Decode(109, 2401, 33);
        }

        public static string String110()
        {
            return cache[110] ?? Decode(110, 2434, 32);
        }

        public static string String111()
        {
            return cache[111] ?? Decode(111, 2466, 31);
        }

        public static string String112()
        {
            return cache[112] ?? Decode(112, 2497, 13);
        }

        public static string String113()
        {
            return cache[113] ?? Decode(113, 2510, 2);
        }

        public static string String114()
        {
            return cache[114] ?? Decode(114, 2512, 57);
        }

        /// <summary>
        /// 102 bytes from 2569 run through 2670, and String116 starts at 2671.
        /// </summary>
        public static string String115()
        {
            return cache[115] ?? Decode(115, 2569, 102);
        }

        public static string String116()
        {
            return cache[116] ?? Decode(116, 2671, 41);
        }

        public static string String117()
        {
            return cache[117] ?? Decode(117, 2712, 16);
        }

        public static string String118()
        {
            return cache[118] ?? Decode(118, 2728, 19);
        }

        public static string String119()
        {
            return cache[119] ?? Decode(119, 2747, 31);
        }

        public static string String120()
        {
            return cache[120] ?? Decode(120, 2778, 33);
        }

        public static string String121()
        {
            return cache[121] ?? Decode(121, 2811, 23);
        }

        public static string String122()
        {
            return cache[122] ?? Decode(122, 2834, 23);
        }

        /// <summary>
        /// 2857 + 66 = 2923, where String124 begins.
        /// </summary>
        public static string String123()
        {
            return cache[123] ?? Decode(123, 2857, 66);
        }

        public static string String124()
        {
            return cache[124] ?? Decode(124, 2923, 52);
        }

        /// <summary>
        /// 2975 + 28 = 3003, the start of String126.
        /// </summary>
        public static string String125()
        {
            return cache[125] ?? Decode(125, 2975, 28);
        }

        public static string String126()
        {
            return cache[126] ?? Decode(126, 3003, 12);
        }

        public static string String127()
        {
            return cache[127] ?? Decode(127, 3015, 32);
        }

        public static string String128()
        {
            return cache[128] ?? Decode(128, 3047, 35);
        }

        public static string String129()
        {
            return cache[129] ?? Decode(129, 3082, 51);
        }

        public static string String130()
        {
            return cache[130] ?? Decode(130, 3133, 59);
        }

        public static string String131()
        {
            return cache[131] ?? Decode(131, 3192, 23);
        }

        public static string String132()
        {
            return cache[132] ?? Decode(132, 3215, 20);
        }

        public static string String133()
        {
            return cache[133] ?? Decode(133, 3235, 9);
        }

        public static string String134()
        {
            return cache[134] ?? Decode(134, 3244, 28);
        }

        /// <summary>
        /// 63 bytes from 3272 lead to String136 at 3335.
        /// </summary>
        public static string String135()
        {
            return cache[135] ?? Decode(135, 3272, 63);
        }

        public static string String136()
        {
            return cache[136] ?? Decode(136, 3335, 56);
        }

        public static string String137()
        {
            return cache[137] ?? Decode(137, 3391, 35);
        }

        public static string String138()
        {
            return cache[138] ?? Decode(138, 3426, 24);
        }

        public static string String139()
        {
            return cache[139] ?? Decode(139, 3450, 27);
        }

        public static string String140()
        {
            return cache[140] ?? Decode(140, 3477, 2);
        }

        /// <summary>
        /// One byte at 3479, then String142's three bytes from 3480 through 3482.
        /// </summary>
        public static string String141()
        {
            return cache[141] ?? Decode(141, 3479, 1);
        }

        public static string String142()
        {
            return cache[142] ?? Decode(142, 3480, 3);
        }

        public static string String143()
        {
            return cache[143] ?? Decode(143, 3483, 20);
        }

        public static string String144()
        {
            return cache[144] ?? Decode(144, 3503, 11);
        }

        public static string String145()
        {
            return cache[145] ?? Decode(145, 3514, 18);
        }

        public static string String146()
        {
            return cache[146] ?? Decode(146, 3532, 11);
        }

        public static string String147()
        {
            return cache[147] ?? Decode(147, 3543, 12);
        }

        public static string String148()
        {
            return cache[148] ?? Decode(148, 3555, 2);
        }

        public static string String149()
        {
            return cache[149] ?? Decode(149, 3557, 8);
        }

        /// <summary>
        /// 3565 + 21 = 3586, where String151 starts.
        /// </summary>
        public static string String150()
        {
            return cache[150] ?? Decode(150, 3565, 21);
        }

        public static string String151()
        {
            return cache[151] ?? Decode(151, 3586, 13);
        }

        /// <summary>
        /// 78 bytes from 3599 end at 3676; String153 starts at 3677.
        /// </summary>
        public static string String152()
        {
            return cache[152] ?? Decode(152, 3599, 78);
        }

        public static string String153()
        {
            return cache[153] ?? Decode(153, 3677, 23);
        }

        /// <summary>
        /// 3700 + 99 = 3799, the start of String155.
        /// </summary>
        public static string String154()
        {
            return cache[154] ?? Decode(154, 3700, 99);
        }

        public static string String155()
        {
            return cache[155] ?? Decode(155, 3799, 53);
        }

        public static string String156()
        {
            return cache[156] ?? Decode(156, 3852, 63);
        }

        public static string String157()
        {
            return cache[157] ?? Decode(157, 3915, 31);
        }

        public static string String158()
        {
            return cache[158] ?? Decode(158, 3946, 43);
        }

        public static string String159()
        {
            return cache[159] ?? Decode(159, 3989, 28);
        }

        public static string String160()
        {
            return cache[160] ?? Decode(160, 4017, 38);
        }

        public static string String161()
        {
            return cache[161] ?? Decode(161, 4055, 57);
        }

        public static string String162()
        {
            return cache[162] ?? Decode(162, 4112, 32);
        }

        public static string String163()
        {
            return cache[163] ?? Decode(163, 4144, 46);
        }

        /// <summary>
        /// 89 bytes from 4190 reach 4278, so String165 starts at 4279.
        /// </summary>
        public static string String164()
        {
            return cache[164] ?? Decode(164, 4190, 89);
        }

        public static string String165()
        {
            return cache[165] ?? Decode(165, 4279, 42);
        }

        public static string String166()
        {
            return cache[166] ?? Decode(166, 4321, 41);
        }

        public static string String167()
        {
            return cache[167] ?? Decode(167, 4362, 46);
        }

        public static string String168()
        {
            return cache[168] ?? Decode(168, 4408, 36);
        }

        public static string String169()
        {
            return cache[169] ?? Decode(169, 4444, 34);
        }

        /// <summary>
        /// Two bytes at 4478; String171 begins at 4480.
        /// </summary>
        public static string String170()
        {
            return cache[170] ?? Decode(170, 4478, 2);
        }

        public static string String171()
        {
            return cache[171] ?? Decode(171, 4480, 17);
        }

        public static string String172()
        {
            return cache[172] ?? Decode(172, 4497, 4);
        }

        public static string String173()
        {
            return cache[173] ?? Decode(173, 4501, 3);
        }

        public static string String174()
        {
            return cache[174] ?? Decode(174, 4504, 11);
        }

        /// <summary>
        /// 4515 + 11 = 4526, where String176 starts.
        /// </summary>
        public static string String175()
        {
            return cache[175] ?? Decode(175, 4515, 11);
        }

        public static string String176()
        {
            return cache[176] ?? Decode(176, 4526, 16);
        }

        public static string String177()
        {
            return cache[177] ?? Decode(177, 4542, 29);
        }

        public static string String178()
        {
            return cache[178] ?? Decode(178, 4571, 32);
        }

        public static string String179()
        {
            return cache[179] ?? Decode(179, 4603, 46);
        }

        public static string String180()
        {
            return cache[180] ?? Decode(180, 4649, 15);
        }

        public static string String181()
        {
            return cache[181] ?? Decode(181, 4664, 2);
        }

        public static string String182()
        {
            return cache[182] ?? Decode(182, 4666, 8);
        }

        public static string String183()
        {
            return cache[183] ?? Decode(183, 4674, 12);
        }

        public static string String184()
        {
            return cache[184] ?? Decode(184, 4686, 59);
        }

        public static string String185()
        {
            return cache[185] ?? Decode(185, 4745, 52);
        }

        /// <summary>
        /// 108 bytes from 4797 end at 4904, and String187 picks up at 4905.
        /// </summary>
        public static string String186()
        {
            return cache[186] ?? Decode(186, 4797, 108);
        }

        public static string String187()
        {
            return cache[187] ?? Decode(187, 4905, 9);
        }

        public static string String188()
        {
            return cache[188] ?? Decode(188, 4914, 20);
        }

        public static string String189()
        {
            return cache[189] ?? Decode(189, 4934, 14);
        }

        public static string String190()
        {
            return cache[190] ?? Decode(190, 4948, 20);
        }

        public static string String191()
        {
            return cache[191] ?? Decode(191, 4968, 6);
        }

        public static string String192()
        {
            return cache[192] ?? Decode(192, 4974, 22);
        }

        public static string String193()
        {
            return cache[193] ?? Decode(193, 4996, 34);
        }

        /// <summary>
        /// Single byte at 5030; String195 starts at 5031.
        /// </summary>
        public static string String194()
        {
            return cache[194] ?? Decode(194, 5030, 1);
        }

        public static string String195()
        {
            return cache[195] ?? Decode(195, 5031, 9);
        }

        public static string String196()
        {
            return cache[196] ?? Decode(196, 5040, 14);
        }

        public static string String197()
        {
            return cache[197] ?? Decode(197, 5054, 16);
        }

        public static string String198()
        {
            return cache[198] ?? Decode(198, 5070, 7);
        }

        public static string String199()
        {
            return cache[199] ?? Decode(199, 5077, 42);
        }

        /// <summary>
        /// 5119 + 10 = 5129, the start of String201.
        /// </summary>
        public static string String200()
        {
            return cache[200] ?? Decode(200, 5119, 10);
        }

        public static string String201()
        {
            return cache[201] ?? Decode(201, 5129, 5);
        }

        public static string String202()
        {
            return cache[202] ?? Decode(202, 5134, 17);
        }

        public static string String203()
        {
            return cache[203] ?? Decode(203, 5151, 22);
        }

        public static string String204()
        {
            return cache[204] ?? Decode(204, 5173, 9);
        }

        /// <summary>
        /// Two-byte ranges at 5182 and, in String207, at 5204, each followed directly by the next
        /// accessor's offset.
        /// </summary>
        public static string String205()
        {
            return cache[205] ?? Decode(205, 5182, 2);
        }

        public static string String206()
        {
            return cache[206] ?? Decode(206, 5184, 20);
        }

        public static string String207()
        {
            return cache[207] ?? Decode(207, 5204, 2);
        }

        public static string String208()
        {
            return cache[208] ?? Decode(208, 5206, 8);
        }

        public static string String209()
        {
            return cache[209] ?? Decode(209, 5214, 4);
        }

        public static string String210()
        {
            return cache[210] ?? Decode(210, 5218, 24);
        }

        public static string String211()
        {
            return cache[211] ?? Decode(211, 5242, 29);
        }

        public static string String212()
        {
            return cache[212] ?? Decode(212, 5271, 18);
        }

        public static string String213()
        {
            return cache[213] ?? Decode(213, 5289, 27);
        }

        public static string String214()
        {
            return cache[214] ?? Decode(214, 5316, 13);
        }

        public static string String215()
        {
            return cache[215] ?? Decode(215, 5329, 21);
        }

        public static string String216()
        {
            return cache[216] ?? Decode(216, 5350, 44);
        }

        public static string String217()
        {
            return cache[217] ?? Decode(217, 5394, 4);
        }

        public static string String218()
        {
            return cache[218] ?? Decode(218, 5398, 5);
        }

        public static string String219()
        {
            return cache[219] ?? Decode(219, 5403, 44);
        }

        public static string String220()
        {
            return cache[220] ?? Decode(220, 5447, 11);
        }

        public static string String221()
        {
            return cache[221] ?? Decode(221, 5458, 5);
        }

        /// <summary>
        /// The longest range in the table: 153 bytes from 5463 through 5615. String223 starts at
        /// 5616.
        /// </summary>
        public static string String222()
        {
            return cache[222] ?? Decode(222, 5463, 153);
        }

        public static string String223()
        {
            return cache[223] ?? Decode(223, 5616, 4);
        }

        public static string String224()
        {
            return cache[224] ?? Decode(224, 5620, 10);
        }

        /// <summary>
        /// 5630 + 17 = 5647, where String226 starts.
        /// </summary>
        public static string String225()
        {
            return cache[225] ?? Decode(225, 5630, 17);
        }

        public static string String226()
        {
            return cache[226] ?? Decode(226, 5647, 8);
        }

        public static string String227()
        {
            return cache[227] ?? Decode(227, 5655, 6);
        }

        public static string String228()
        {
            return cache[228] ?? Decode(228, 5661, 10);
        }

        public static string String229()
        {
            return cache[229] ?? Decode(229, 5671, 12);
        }

        public static string String230()
        {
            return cache[230] ?? Decode(230, 5683, 10);
        }

        public static string String231()
        {
            return cache[231] ?? Decode(231, 5693, 7);
        }

        public static string String232()
        {
            return cache[232] ?? Decode(232, 5700, 8);
        }

        public static string String233()
        {
            return cache[233] ?? Decode(233, 5708, 11);
        }

        public static string String234()
        {
            return cache[234] ?? Decode(234, 5719, 5);
        }

        public static string String235()
        {
            return cache[235] ?? Decode(235, 5724, 3);
        }

        public static string String236()
        {
            return cache[236] ?? Decode(236, 5727, 11);
        }

        public static string String237()
        {
            return cache[237] ?? Decode(237, 5738, 9);
        }

        public static string String238()
        {
            return cache[238] ?? Decode(238, 5747, 10);
        }

        public static string String239()
        {
            return cache[239] ?? Decode(239, 5757, 12);
        }

        public static string String240()
        {
            return cache[240] ?? Decode(240, 5769, 13);
        }

        public static string String241()
        {
            return cache[241] ?? Decode(241, 5782, 57);
        }

        public static string String242()
        {
            return cache[242] ?? Decode(242, 5839, 56);
        }

        /// <summary>
        /// 94 bytes from 5895 end at 5988, so String244 starts at 5989.
        /// </summary>
        public static string String243()
        {
            return cache[243] ?? Decode(243, 5895, 94);
        }

        public static string String244()
        {
            return cache[244] ?? Decode(244, 5989, 27);
        }

        public static string String245()
        {
            return cache[245] ?? Decode(245, 6016, 12);
        }

        public static string String246()
        {
            return cache[246] ?? Decode(246, 6028, 41);
        }

        /// <summary>
        /// 6069 + 75 = 6144, the start of String248.
        /// </summary>
        public static string String247()
        {
            return cache[247] ?? Decode(247, 6069, 75);
        }

        public static string String248()
        {
            return cache[248] ?? Decode(248, 6144, 43);
        }

        public static string String249()
        {
            return cache[249] ?? Decode(249, 6187, 44);
        }

        /// <summary>
        /// One byte at 6231; String251 starts at 6232.
        /// </summary>
        public static string String250()
        {
            return cache[250] ?? Decode(250, 6231, 1);
        }

        public static string String251()
        {
            return cache[251] ?? Decode(251, 6232, 54);
        }

        /// <summary>
        /// 131 bytes from 6286 run through 6416, and String253 begins at 6417.
        /// </summary>
        public static string String252()
        {
            return cache[252] ?? Decode(252, 6286, 131);
        }

        public static string String253()
        {
            return cache[253] ?? Decode(253, 6417, 4);
        }

        public static string String254()
        {
            return cache[254] ?? Decode(254, 6421, 56);
        }

        public static string String255()
        {
            return cache[255] ?? Decode(255, 6477, 8);
        }

        public static string String256()
        {
            return cache[256] ?? Decode(256, 6485, 60);
        }

        public static string String257()
        {
            return cache[257] ?? Decode(257, 6545, 4);
        }

        public static string String258()
        {
            return cache[258] ?? Decode(258, 6549, 51);
        }

        public static string String259()
        {
            return cache[259] ?? Decode(259, 6600, 27);
        }

        public static string String260()
        {
            return cache[260] ?? Decode(260, 6627, 33);
        }

        public static string String261()
        {
            return cache[261] ?? Decode(261, 6660, 39);
        }

        public static string String262()
        {
            return cache[262] ?? Decode(262, 6699, 16);
        }

        public static string String263()
        {
            return cache[263] ?? Decode(263, 6715, 13);
        }

        public static string String264()
        {
            return cache[264] ?? Decode(264, 6728, 6);
        }

        public static string String265()
        {
            return cache[265] ?? Decode(265, 6734, 12);
        }

        public static string String266()
        {
            return cache[266] ?? Decode(266, 6746, 21);
        }

        public static string String267()
        {
            return cache[267] ?? Decode(267, 6767, 15);
        }

        public static string String268()
        {
            return cache[268] ?? Decode(268, 6782, 22);
        }

        /// <summary>
        /// 6804 + 10 = 6814, the start of String270.
        /// </summary>
        public static string String269()
        {
            return cache[269] ?? Decode(269, 6804, 10);
        }

        public static string String270()
        {
            return cache[270] ?? Decode(270, 6814, 8);
        }

        public static string String271()
        {
            return cache[271] ?? Decode(271, 6822, 5);
        }

        public static string String272()
        {
            return cache[272] ?? Decode(272, 6827, 21);
        }

        public static string String273()
        {
            return cache[273] ?? Decode(273, 6848, 24);
        }

        public static string String274()
        {
            return cache[274] ?? Decode(274, 6872, 5);
        }

        /// <summary>
        /// 6877 + 21 = 6898, where String276 begins.
        /// </summary>
        public static string String275()
        {
            return cache[275] ?? Decode(275, 6877, 21);
        }

        public static string String276()
        {
            return cache[276] ?? Decode(276, 6898, 24);
        }

        public static string String277()
        {
            return cache[277] ?? Decode(277, 6922, 8);
        }

        public static string String278()
        {
            return cache[278] ?? Decode(278, 6930, 5);
        }

        public static string String279()
        {
            return cache[279] ?? Decode(279, 6935, 7);
        }

        public static string String280()
        {
            return cache[280] ?? Decode(280, 6942, 6);
        }

        public static string String281()
        {
            return cache[281] ?? Decode(281, 6948, 8);
        }

        public static string String282()
        {
            return cache[282] ?? Decode(282, 6956, 8);
        }

        public static string String283()
        {
            return cache[283] ?? Decode(283, 6964, 10);
        }

        public static string String284()
        {
            return cache[284] ?? Decode(284, 6974, 14);
        }

        public static string String285()
        {
            return cache[285] ?? Decode(285, 6988, 7);
        }

        public static string String286()
        {
            return cache[286] ?? Decode(286, 6995, 4);
        }

        public static string String287()
        {
            return cache[287] ?? Decode(287, 6999, 7);
        }

        /// <summary>
        /// 25 bytes from 7006 lead to String289 at 7031.
        /// </summary>
        public static string String288()
        {
            return cache[288] ?? Decode(288, 7006, 25);
        }

        public static string String289()
        {
            return cache[289] ?? Decode(289, 7031, 9);
        }

        public static string String290()
        {
            return cache[290] ?? Decode(290, 7040, 7);
        }

        public static string String291()
        {
            return cache[291] ?? Decode(291, 7047, 24);
        }

        public static string String292()
        {
            return cache[292] ?? Decode(292, 7071, 8);
        }

        public static string String293()
        {
            return cache[293] ?? Decode(293, 7079, 5);
        }

        public static string String294()
        {
            return cache[294] ?? Decode(294, 7084, 25);
        }

        public static string String295()
        {
            return cache[295] ?? Decode(295, 7109, 9);
        }

        public static string String296()
        {
            return cache[296] ?? Decode(296, 7118, 6);
        }

        public static string String297()
        {
            return cache[297] ?? Decode(297, 7124, 25);
        }

        public static string String298()
        {
            return cache[298] ?? Decode(298, 7149, 9);
        }

        public static string String299()
        {
            return cache[299] ?? Decode(299, 7158, 6);
        }

        /// <summary>
        /// 7164 + 24 = 7188, the start of String301.
        /// </summary>
        public static string String300()
        {
            return cache[300] ?? Decode(300, 7164, 24);
        }

        public static string String301()
        {
            return cache[301] ?? Decode(301, 7188, 8);
        }

        public static string String302()
        {
            return cache[302] ?? Decode(302, 7196, 6);
        }

        public static string String303()
        {
            return cache[303] ?? Decode(303, 7202, 26);
        }

        public static string String304()
        {
            return cache[304] ?? Decode(304, 7228, 10);
        }

        public static string String305()
        {
            return cache[305] ?? Decode(305, 7238, 7);
        }

        public static string String306()
        {
            return cache[306] ?? Decode(306, 7245, 26);
        }

        public static string String307()
        {
            return cache[307] ?? Decode(307, 7271, 10);
        }

        public static string String308()
        {
            return cache[308] ?? Decode(308, 7281, 7);
        }

        public static string String309()
        {
            return cache[309] ?? Decode(309, 7288, 14);
        }

        /// <summary>
        /// 7302 + 14 = 7316, where String311 starts.
        /// </summary>
        public static string String310()
        {
            return cache[310] ?? Decode(310, 7302, 14);
        }

        public static string String311()
        {
            return cache[311] ?? Decode(311, 7316, 7);
        }

        public static string String312()
        {
            return cache[312] ?? Decode(312, 7323, 5);
        }

        public static string String313()
        {
            return cache[313] ?? Decode(313, 7328, 3);
        }

        public static string String314()
        {
            return cache[314] ?? Decode(314, 7331, 14);
        }

        public static string String315()
        {
            return cache[315] ?? Decode(315, 7345, 9);
        }

        public static string String316()
        {
            return cache[316] ?? Decode(316, 7354, 35);
        }

        public static string String317()
        {
            return cache[317] ?? Decode(317, 7389, 18);
        }

        public static string String318()
        {
            return cache[318] ?? Decode(318, 7407, 26);
        }

        public static string String319()
        {
            return cache[319] ?? Decode(319, 7433, 10);
        }

        public static string String320()
        {
            return cache[320] ?? Decode(320, 7443, 17);
        }

        public static string String321()
        {
            return cache[321] ?? Decode(321, 7460, 20);
        }

        public static string String322()
        {
            return cache[322] ?? Decode(322, 7480, 15);
        }

        public static string String323()
        {
            return cache[323] ?? Decode(323, 7495, 20);
        }

        public static string String324()
        {
            return cache[324] ?? Decode(324, 7515, 60);
        }

        /// <summary>
        /// 7575 + 28 = 7603; String326 then takes three bytes and String327 four, ending at 7609 so
        /// String328 starts at 7610.
        /// </summary>
        public static string String325()
        {
            return cache[325] ?? Decode(325, 7575, 28);
        }

        public static string String326()
        {
            return cache[326] ?? Decode(326, 7603, 3);
        }

        public static string String327()
        {
            return cache[327] ?? Decode(327, 7606, 4);
        }

        public static string String328()
        {
            return cache[328] ?? Decode(328, 7610, 17);
        }

        public static string String329()
        {
            return cache[329] ?? Decode(329, 7627, 20);
        }

        public static string String330()
        {
            return cache[330] ?? Decode(330, 7647, 20);
        }

        public static string String331()
        {
            return cache[331] ?? Decode(331, 7667, 8);
        }

        public static string String332()
        {
            return cache[332] ?? Decode(332, 7675, 10);
        }

        public static string String333()
        {
            return cache[333] ?? Decode(333, 7685, 52);
        }

        public static string String334()
        {
            return cache[334] ?? Decode(334, 7737, 23);
        }

        public static string String335()
        {
            return cache[335] ?? Decode(335, 7760, 19);
        }

        public static string String336()
        {
            return cache[336] ?? Decode(336, 7779, 22);
        }

        public static string String337()
        {
            return cache[337] ?? Decode(337, 7801, 18);
        }

        public static string String338()
        {
            return cache[338] ?? Decode(338, 7819, 7);
        }

        public static string String339()
        {
            return cache[339] ?? Decode(339, 7826, 5);
        }

        /// <summary>
        /// 7831 + 10 = 7841, the start of String341.
        /// </summary>
        public static string String340()
        {
            return cache[340] ?? Decode(340, 7831, 10);
        }

        public static string String341()
        {
            return cache[341] ?? Decode(341, 7841, 34);
        }

        public static string String342()
        {
            return cache[342] ?? Decode(342, 7875, 18);
        }

        public static string String343()
        {
            return cache[343] ?? Decode(343, 7893, 17);
        }

        public static string String344()
        {
            return cache[344] ?? Decode(344, 7910, 20);
        }

        /// <summary>
        /// 7930 + 25 = 7955, where String346 starts.
        /// </summary>
        public static string String345()
        {
            return cache[345] ?? Decode(345, 7930, 25);
        }

        public static string String346()
        {
            return cache[346] ?? Decode(346, 7955, 13);
        }

        public static string String347()
        {
            return cache[347] ?? Decode(347, 7968, 24);
        }

        public static string String348()
        {
            return cache[348] ?? Decode(348, 7992, 10);
        }

        public static string String349()
        {
            return cache[349] ?? Decode(349, 8002, 14);
        }

        public static string String350()
        {
            return cache[350] ?? Decode(350, 8016, 16);
        }

        public static string String351()
        {
            return cache[351] ?? Decode(351, 8032, 9);
        }

        public static string String352()
        {
            return cache[352] ?? Decode(352, 8041, 8);
        }

        public static string String353()
        {
            return cache[353] ?? Decode(353, 8049, 24);
        }

        public static string String354()
        {
            return cache[354] ?? Decode(354, 8073, 25);
        }

        /// <summary>
        /// 59 bytes from 8098 reach 8156, so String356 starts at 8157.
        /// </summary>
        public static string String355()
        {
            return cache[355] ?? Decode(355, 8098, 59);
        }

        public static string String356()
        {
            return cache[356] ?? Decode(356, 8157, 7);
        }

        public static string String357()
        {
            return cache[357] ?? Decode(357, 8164, 4);
        }

        public static string String358()
        {
            return cache[358] ?? Decode(358, 8168, 12);
        }

        /// <summary>
        /// 8180 + 9 = 8189, the start of String360.
        /// </summary>
        public static string String359()
        {
            return cache[359] ?? Decode(359, 8180, 9);
        }

        public static string String360()
        {
            return cache[360] ?? Decode(360, 8189, 21);
        }

        public static string String361()
        {
            return cache[361] ?? Decode(361, 8210, 24);
        }

        public static string String362()
        {
            return cache[362] ?? Decode(362, 8234, 22);
        }

        /// <summary>
        /// Last range and highest slot: 8256 + 25 = 8281, the smallest length data can have, and
        /// slot 363 is why cache needs 364 entries. A shorter data array fails only here and in
        /// other accessors whose ranges pass its end.
        /// </summary>
        public static string String363()
        {
            return cache[363] ?? Decode(363, 8256, 25);
        }
    }
}
