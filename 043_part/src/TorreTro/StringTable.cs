/*
 * Serves a fixed set of 338 strings from one shared UTF-8 byte buffer, decoding each string on
 * first request and keeping it for later calls. Each public accessor reads its own slot in cache
 * and, only when that slot is null, calls Decode with a hard-coded byte offset and byte length
 * into data. Decode turns that slice into a string, stores it in the same slot and returns it. The
 * two static arrays are the only shared state: data must hold at least 8686 bytes and cache at
 * least 338 slots, and both must be assigned before any accessor runs. The slices are packed back
 * to back in index order, so each offset equals the previous offset plus the previous length.
 */
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Text;

namespace TorreTro
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal partial class StringTable
    {
        /// <summary>
        /// Packed UTF-8 bytes for every entry; the code here reads it but never writes it.
        /// Accessors address it by byte position, not by character. The final slice ends at byte
        /// 8686 (offset 8685 plus length 1), so with a shorter array the later accessors throw
        /// ArgumentOutOfRangeException from GetString while the earlier ones still work.
        /// </summary>
        internal static byte[] data;
        /// <summary>
        /// One memo slot per accessor, where null means not decoded yet. Index 337 is the highest
        /// used, so the array needs a length of at least 338. An accessor whose slot lies past the
        /// end throws IndexOutOfRangeException before any decoding happens. If cache itself is
        /// null, the first read in any accessor throws NullReferenceException.
        /// </summary>
        internal static string[] cache;

        /// <summary>
        /// Decodes one slice and stores it without checking the slot first, so callers must do that
        /// check. index picks the cache slot, while offset and length are byte positions in data.
        /// Nothing ties the three values together. A wrong offset therefore returns another entry's
        /// bytes, or a cut-off string, with no error as long as the range stays inside data.
        /// </summary>
        private static string Decode(int index, int offset, int length)
        {
            // length counts bytes, not characters, so a slice holding multi-byte UTF-8 sequences
            // gives a string shorter than length. Encoding.UTF8 uses replacement fallback: invalid
            // byte sequences come back as U+FFFD instead of raising an exception. A null data
            // array makes this call throw ArgumentNullException.
            var s = Encoding.UTF8.GetString(data, offset, length);
            // Storing the result here is what lets later calls skip decoding. There is no lock, so
            // two threads making the first call together can both decode and both store. They get
            // equal strings, possibly as different instances, and the last store wins.
            cache[index] = s;
            // Returning the local rather than reading cache[index] again gives back the string
            // just decoded, even if another thread has replaced the slot in the meantime.
            return s;
        }

        /// <summary>
        /// On the first call cache[0] is null, so Decode(0, 0, 58) reads bytes 0 through 57 and
        /// stores the result. Every later call returns cache[0] directly through the
        /// null-coalescing operator.
        /// </summary>
        public static string String0() => cache[0] ?? Decode(0, 0, 58);

        /// <summary>
        /// This slice starts where entry 0 ends (0 + 58 = 58). At 197 bytes it is the longest entry
        /// in the table, covering bytes 58 through 254.
        /// </summary>
        public static string String1() => cache[1] ?? Decode(1, 58, 197);

        /// <summary>
        /// A check of the packing: 58 + 197 = 255 is this offset, and 255 + 29 = 284 is where entry
        /// 3 starts.
        /// </summary>
        public static string String2() => cache[2] ?? Decode(2, 255, 29);

        public static string String3() => cache[3] ?? Decode(3, 284, 59);

        /// <summary>
        /// Spans bytes 343 through 449; it ends at 343 + 107 = 450, which is the offset of entry 5.
        /// </summary>
        public static string String4() => cache[4] ?? Decode(4, 343, 107);

        public static string String5() => cache[5] ?? Decode(5, 450, 16);

        public static string String6() => cache[6] ?? Decode(6, 466, 8);

        public static string String7() => cache[7] ?? Decode(7, 474, 8);

        public static string String8() => cache[8] ?? Decode(8, 482, 8);

        public static string String9() => cache[9] ?? Decode(9, 490, 9);

        public static string String10() => cache[10] ?? Decode(10, 499, 8);

        public static string String11() => cache[11] ?? Decode(11, 507, 8);

        public static string String12() => cache[12] ?? Decode(12, 515, 8);

        /// <summary>
        /// A 26-byte slice from 523 to 548. The index in the cache check and the index passed to
        /// Decode must match, or every call decodes again and overwrites a different entry's slot.
        /// </summary>
        public static string String13() => cache[13] ?? Decode(13, 523, 26);

        public static string String14() => cache[14] ?? Decode(14, 549, 29);

        public static string String15() => cache[15] ?? Decode(15, 578, 56);

        public static string String16() => cache[16] ?? Decode(16, 634, 22);

        public static string String17() => cache[17] ?? Decode(17, 656, 23);

        public static string String18() => cache[18] ?? Decode(18, 679, 21);

        public static string String19() => cache[19] ?? Decode(19, 700, 40);

        public static string String20() => cache[20] ?? Decode(20, 740, 11);

        public static string String21() => cache[21] ?? Decode(21, 751, 10);

        public static string String22() => cache[22] ?? Decode(22, 761, 31);

        public static string String23() => cache[23] ?? Decode(23, 792, 28);

        public static string String24() => cache[24] ?? Decode(24, 820, 15);

        public static string String25() => cache[25] ?? Decode(25, 835, 17);

        public static string String26() => cache[26] ?? Decode(26, 852, 29);

        public static string String27() => cache[27] ?? Decode(27, 881, 26);

        public static string String28() => cache[28] ?? Decode(28, 907, 16);

        /// <summary>
        /// A one-byte slice. A byte below 0x80 decodes to one character, and a lone byte at or
        /// above 0x80 is not valid UTF-8 by itself, so it decodes to one replacement character;
        /// either way the result has Length 1.
        /// </summary>
        public static string String29() => cache[29] ?? Decode(29, 923, 1);

        public static string String30() => cache[30] ?? Decode(30, 924, 26);

        /// <summary>
        /// A zero-length slice. GetString returns an empty string, which is not null, so it is
        /// stored and later calls return it from cache without decoding. The offset 950 is the end
        /// of entry 30 (924 + 26).
        /// </summary>
        public static string String31() => cache[31] ?? Decode(31, 950, 0);

        /// <summary>
        /// Shares offset 950 with entry 31 because that entry uses no bytes. This entry's own 16
        /// bytes run through 965, so entry 33 starts at 966.
        /// </summary>
        public static string String32() => cache[32] ?? Decode(32, 950, 16);

        public static string String33() => cache[33] ?? Decode(33, 966, 22);

        public static string String34() => cache[34] ?? Decode(34, 988, 36);

        public static string String35() => cache[35] ?? Decode(35, 1024, 42);

        public static string String36() => cache[36] ?? Decode(36, 1066, 40);

        public static string String37() => cache[37] ?? Decode(37, 1106, 43);

        public static string String38() => cache[38] ?? Decode(38, 1149, 48);

        public static string String39() => cache[39] ?? Decode(39, 1197, 50);

        /// <summary>
        /// 73 bytes from 1247. Resizing this slice would shift the offset of every accessor below
        /// it by the same amount, so the offsets would have to be recomputed down to entry 337.
        /// </summary>
        public static string String40() => cache[40] ?? Decode(40, 1247, 73);

        public static string String41() => cache[41] ?? Decode(41, 1320, 44);

        public static string String42() => cache[42] ?? Decode(42, 1364, 31);

        public static string String43() => cache[43] ?? Decode(43, 1395, 36);

        public static string String44() => cache[44] ?? Decode(44, 1431, 42);

        public static string String45() => cache[45] ?? Decode(45, 1473, 26);

        /// <summary>
        /// A five-byte slice; 1499 + 5 = 1504 is the next offset. Short entries like this cost a
        /// slot in cache just as long ones do.
        /// </summary>
        public static string String46() => cache[46] ?? Decode(46, 1499, 5);

        public static string String47() => cache[47] ?? Decode(47, 1504, 6);

        public static string String48() => cache[48] ?? Decode(48, 1510, 45);

        public static string String49() => cache[49] ?? Decode(49, 1555, 67);

        public static string String50() => cache[50] ?? Decode(50, 1622, 36);

        public static string String51() => cache[51] ?? Decode(51, 1658, 29);

        public static string String52() => cache[52] ?? Decode(52, 1687, 4);

        public static string String53() => cache[53] ?? Decode(53, 1691, 36);

        public static string String54() => cache[54] ?? Decode(54, 1727, 4);

        public static string String55() => cache[55] ?? Decode(55, 1731, 35);

        public static string String56() => cache[56] ?? Decode(56, 1766, 36);

        public static string String57() => cache[57] ?? Decode(57, 1802, 30);

        public static string String58() => cache[58] ?? Decode(58, 1832, 49);

        public static string String59() => cache[59] ?? Decode(59, 1881, 36);

        public static string String60() => cache[60] ?? Decode(60, 1917, 37);

        public static string String61() => cache[61] ?? Decode(61, 1954, 55);

        public static string String62() => cache[62] ?? Decode(62, 2009, 36);

        public static string String63() => cache[63] ?? Decode(63, 2045, 52);

        public static string String64() => cache[64] ?? Decode(64, 2097, 36);

        public static string String65() => cache[65] ?? Decode(65, 2133, 54);

        /// <summary>
        /// An 80-byte slice from 2187 to 2266. Like every entry it is decoded only on its first
        /// call, so the cost of decoding a long entry is paid once per process unless cache is
        /// replaced.
        /// </summary>
        public static string String66() => cache[66] ?? Decode(66, 2187, 80);

        public static string String67() => cache[67] ?? Decode(67, 2267, 25);

        public static string String68() => cache[68] ?? Decode(68, 2292, 50);

        public static string String69() => cache[69] ?? Decode(69, 2342, 63);

        public static string String70() => cache[70] ?? Decode(70, 2405, 42);

        public static string String71() => cache[71] ?? Decode(71, 2447, 32);

        public static string String72() => cache[72] ?? Decode(72, 2479, 26);

        public static string String73() => cache[73] ?? Decode(73, 2505, 25);

        public static string String74() => cache[74] ?? Decode(74, 2530, 32);

        public static string String75() => cache[75] ?? Decode(75, 2562, 34);

        public static string String76() => cache[76] ?? Decode(76, 2596, 38);

        /// <summary>
        /// 86 bytes from 2634, ending at 2720 where entry 78 begins.
        /// </summary>
        public static string String77() => cache[77] ?? Decode(77, 2634, 86);

        public static string String78() => cache[78] ?? Decode(78, 2720, 24);

        public static string String79() => cache[79] ?? Decode(79, 2744, 35);

        public static string String80() => cache[80] ?? Decode(80, 2779, 42);

        public static string String81() => cache[81] ?? Decode(81, 2821, 36);

        public static string String82() => cache[82] ?? Decode(82, 2857, 36);

        public static string String83() => cache[83] ?? Decode(83, 2893, 7);

        public static string String84() => cache[84] ?? Decode(84, 2900, 27);

        public static string String85() => cache[85] ?? Decode(85, 2927, 36);

        public static string String86() => cache[86] ?? Decode(86, 2963, 30);

        public static string String87() => cache[87] ?? Decode(87, 2993, 36);

        public static string String88() => cache[88] ?? Decode(88, 3029, 35);

        public static string String89() => cache[89] ?? Decode(89, 3064, 22);

        public static string String90() => cache[90] ?? Decode(90, 3086, 15);

        /// <summary>
        /// 94 bytes from offset 3101, ending at 3195 where entry 92 starts.
        /// </summary>
        public static string String91() => cache[91] ?? Decode(91, 3101, 94);

        public static string String92() => cache[92] ?? Decode(92, 3195, 19);

        public static string String93() => cache[93] ?? Decode(93, 3214, 5);

        public static string String94() => cache[94] ?? Decode(94, 3219, 12);

        public static string String95() => cache[95] ?? Decode(95, 3231, 5);

        public static string String96() => cache[96] ?? Decode(96, 3236, 27);

        public static string String97() => cache[97] ?? Decode(97, 3263, 5);

        /// <summary>
        /// Another one-byte slice, at 3268. It is followed at once by entry 99 at 3269.
        /// </summary>
        public static string String98() => cache[98] ?? Decode(98, 3268, 1);

        public static string String99() => cache[99] ?? Decode(99, 3269, 8);

        public static string String100() => cache[100] ?? Decode(100, 3277, 23);

        public static string String101() => cache[101] ?? Decode(101, 3300, 18);

        public static string String102() => cache[102] ?? Decode(102, 3318, 7);

        public static string String103() => cache[103] ?? Decode(103, 3325, 10);

        public static string String104() => cache[104] ?? Decode(104, 3335, 1);

        public static string String105() => cache[105] ?? Decode(105, 3336, 3);

        public static string String106() => cache[106] ?? Decode(106, 3339, 70);

        public static string String107() => cache[107] ?? Decode(107, 3409, 31);

        /// <summary>
        /// Entries 108 and 109 are one byte each and adjacent, at 3440 and 3441. An off-by-one in
        /// either offset would make one return the other's byte.
        /// </summary>
        public static string String108() => cache[108] ?? Decode(108, 3440, 1);

        public static string String109() => cache[109] ?? Decode(109, 3441, 1);

        public static string String110() => cache[110] ?? Decode(110, 3442, 18);

        public static string String111() => cache[111] ?? Decode(111, 3460, 1);

        public static string String112() => cache[112] ?? Decode(112, 3461, 10);

        public static string String113() => cache[113] ?? Decode(113, 3471, 17);

        public static string String114() => cache[114] ?? Decode(114, 3488, 15);

        public static string String115() => cache[115] ?? Decode(115, 3503, 22);

        public static string String116() => cache[116] ?? Decode(116, 3525, 4);

        public static string String117() => cache[117] ?? Decode(117, 3529, 8);

        public static string String118() => cache[118] ?? Decode(118, 3537, 9);

        public static string String119() => cache[119] ?? Decode(119, 3546, 8);

        public static string String120() => cache[120] ?? Decode(120, 3554, 31);

        public static string String121() => cache[121] ?? Decode(121, 3585, 36);

        public static string String122() => cache[122] ?? Decode(122, 3621, 32);

        public static string String123() => cache[123] ?? Decode(123, 3653, 36);

        public static string String124() => cache[124] ?? Decode(124, 3689, 5);

        public static string String125() => cache[125] ?? Decode(125, 3694, 21);

        public static string String126() => cache[126] ?? Decode(126, 3715, 36);

        public static string String127() => cache[127] ?? Decode(127, 3751, 7);

        public static string String128() => cache[128] ?? Decode(128, 3758, 19);

        public static string String129() => cache[129] ?? Decode(129, 3777, 36);

        public static string String130() => cache[130] ?? Decode(130, 3813, 40);

        public static string String131() => cache[131] ?? Decode(131, 3853, 36);

        public static string String132() => cache[132] ?? Decode(132, 3889, 25);

        /// <summary>
        /// 103 bytes starting at 3914; the next entry begins at 3914 + 103 = 4017.
        /// </summary>
        public static string String133() => cache[133] ?? Decode(133, 3914, 103);

        public static string String134() => cache[134] ?? Decode(134, 4017, 20);

        public static string String135() => cache[135] ?? Decode(135, 4037, 25);

        public static string String136() => cache[136] ?? Decode(136, 4062, 11);

        public static string String137() => cache[137] ?? Decode(137, 4073, 7);

        public static string String138() => cache[138] ?? Decode(138, 4080, 40);

        public static string String139() => cache[139] ?? Decode(139, 4120, 94);

        /// <summary>
        /// 92 bytes from 4214 to 4305, followed by entry 141 at 4306.
        /// </summary>
        public static string String140() => cache[140] ?? Decode(140, 4214, 92);

        public static string String141() => cache[141] ?? Decode(141, 4306, 63);

        public static string String142() => cache[142] ?? Decode(142, 4369, 77);

        public static string String143() => cache[143] ?? Decode(143, 4446, 18);

        public static string String144() => cache[144] ?? Decode(144, 4464, 46);

        public static string String145() => cache[145] ?? Decode(145, 4510, 34);

        public static string String146() => cache[146] ?? Decode(146, 4544, 4);

        public static string String147() => cache[147] ?? Decode(147, 4548, 8);

        public static string String148() => cache[148] ?? Decode(148, 4556, 13);

        public static string String149() => cache[149] ?? Decode(149, 4569, 4);

        public static string String150() => cache[150] ?? Decode(150, 4573, 6);

        public static string String151() => cache[151] ?? Decode(151, 4579, 5);

        public static string String152() => cache[152] ?? Decode(152, 4584, 11);

        public static string String153() => cache[153] ?? Decode(153, 4595, 19);

        public static string String154() => cache[154] ?? Decode(154, 4614, 24);

        public static string String155() => cache[155] ?? Decode(155, 4638, 8);

        public static string String156() => cache[156] ?? Decode(156, 4646, 17);

        public static string String157() => cache[157] ?? Decode(157, 4663, 14);

        public static string String158() => cache[158] ?? Decode(158, 4677, 16);

        public static string String159() => cache[159] ?? Decode(159, 4693, 41);

        public static string String160() => cache[160] ?? Decode(160, 4734, 14);

        public static string String161() => cache[161] ?? Decode(161, 4748, 26);

        public static string String162() => cache[162] ?? Decode(162, 4774, 33);

        public static string String163() => cache[163] ?? Decode(163, 4807, 24);

        public static string String164() => cache[164] ?? Decode(164, 4831, 17);

        public static string String165() => cache[165] ?? Decode(165, 4848, 15);

        public static string String166() => cache[166] ?? Decode(166, 4863, 47);

        public static string String167() => cache[167] ?? Decode(167, 4910, 44);

        public static string String168() => cache[168] ?? Decode(168, 4954, 12);

        public static string String169() => cache[169] ?? Decode(169, 4966, 10);

        public static string String170() => cache[170] ?? Decode(170, 4976, 6);

        public static string String171() => cache[171] ?? Decode(171, 4982, 44);

        public static string String172() => cache[172] ?? Decode(172, 5026, 11);

        public static string String173() => cache[173] ?? Decode(173, 5037, 40);

        public static string String174() => cache[174] ?? Decode(174, 5077, 46);

        public static string String175() => cache[175] ?? Decode(175, 5123, 38);

        public static string String176() => cache[176] ?? Decode(176, 5161, 23);

        public static string String177() => cache[177] ?? Decode(177, 5184, 22);

        public static string String178() => cache[178] ?? Decode(178, 5206, 32);

        public static string String179() => cache[179] ?? Decode(179, 5238, 47);

        public static string String180() => cache[180] ?? Decode(180, 5285, 48);

        public static string String181() => cache[181] ?? Decode(181, 5333, 16);

        public static string String182() => cache[182] ?? Decode(182, 5349, 12);

        public static string String183() => cache[183] ?? Decode(183, 5361, 45);

        /// <summary>
        /// 93 bytes from 5406; 5406 + 93 = 5499 is entry 185's offset.
        /// </summary>
        public static string String184() => cache[184] ?? Decode(184, 5406, 93);

        public static string String185() => cache[185] ?? Decode(185, 5499, 28);

        public static string String186() => cache[186] ?? Decode(186, 5527, 23);

        public static string String187() => cache[187] ?? Decode(187, 5550, 11);

        public static string String188() => cache[188] ?? Decode(188, 5561, 8);

        public static string String189() => cache[189] ?? Decode(189, 5569, 13);

        public static string String190() => cache[190] ?? Decode(190, 5582, 13);

        public static string String191() => cache[191] ?? Decode(191, 5595, 13);

        public static string String192() => cache[192] ?? Decode(192, 5608, 12);

        public static string String193() => cache[193] ?? Decode(193, 5620, 45);

        public static string String194() => cache[194] ?? Decode(194, 5665, 40);

        public static string String195() => cache[195] ?? Decode(195, 5705, 24);

        /// <summary>
        /// Two bytes can decode to two ASCII characters, or to one character from a two-byte UTF-8
        /// sequence, so the returned string here has Length 1 or 2.
        /// </summary>
        public static string String196() => cache[196] ?? Decode(196, 5729, 2);

        /// <summary>
        /// 117 bytes from 5731 to 5847, the longest slice after entry 1. Entry 198 starts at 5731 +
        /// 117 = 5848.
        /// </summary>
        public static string String197() => cache[197] ?? Decode(197, 5731, 117);

        public static string String198() => cache[198] ?? Decode(198, 5848, 72);

        public static string String199() => cache[199] ?? Decode(199, 5920, 44);

        public static string String200() => cache[200] ?? Decode(200, 5964, 42);

        public static string String201() => cache[201] ?? Decode(201, 6006, 3);

        /// <summary>
        /// 102 bytes from 6009; it ends at 6111, which is the offset of entry 203.
        /// </summary>
        public static string String202() => cache[202] ?? Decode(202, 6009, 102);

        public static string String203() => cache[203] ?? Decode(203, 6111, 40);

        public static string String204() => cache[204] ?? Decode(204, 6151, 12);

        public static string String205() => cache[205] ?? Decode(205, 6163, 25);

        public static string String206() => cache[206] ?? Decode(206, 6188, 68);

        public static string String207() => cache[207] ?? Decode(207, 6256, 48);

        public static string String208() => cache[208] ?? Decode(208, 6304, 3);

        public static string String209() => cache[209] ?? Decode(209, 6307, 51);

        public static string String210() => cache[210] ?? Decode(210, 6358, 16);

        public static string String211() => cache[211] ?? Decode(211, 6374, 9);

        public static string String212() => cache[212] ?? Decode(212, 6383, 24);

        public static string String213() => cache[213] ?? Decode(213, 6407, 43);

        public static string String214() => cache[214] ?? Decode(214, 6450, 12);

        public static string String215() => cache[215] ?? Decode(215, 6462, 11);

        public static string String216() => cache[216] ?? Decode(216, 6473, 37);

        public static string String217() => cache[217] ?? Decode(217, 6510, 41);

        public static string String218() => cache[218] ?? Decode(218, 6551, 14);

        public static string String219() => cache[219] ?? Decode(219, 6565, 39);

        public static string String220() => cache[220] ?? Decode(220, 6604, 30);

        public static string String221() => cache[221] ?? Decode(221, 6634, 12);

        public static string String222() => cache[222] ?? Decode(222, 6646, 54);

        public static string String223() => cache[223] ?? Decode(223, 6700, 25);

        public static string String224() => cache[224] ?? Decode(224, 6725, 11);

        public static string String225() => cache[225] ?? Decode(225, 6736, 15);

        public static string String226() => cache[226] ?? Decode(226, 6751, 24);

        public static string String227() => cache[227] ?? Decode(227, 6775, 11);

        public static string String228() => cache[228] ?? Decode(228, 6786, 32);

        public static string String229() => cache[229] ?? Decode(229, 6818, 61);

        public static string String230() => cache[230] ?? Decode(230, 6879, 26);

        public static string String231() => cache[231] ?? Decode(231, 6905, 38);

        public static string String232() => cache[232] ?? Decode(232, 6943, 38);

        public static string String233() => cache[233] ?? Decode(233, 6981, 21);

        public static string String234() => cache[234] ?? Decode(234, 7002, 26);

        public static string String235() => cache[235] ?? Decode(235, 7028, 48);

        public static string String236() => cache[236] ?? Decode(236, 7076, 39);

        public static string String237() => cache[237] ?? Decode(237, 7115, 10);

        public static string String238() => cache[238] ?? Decode(238, 7125, 9);

        public static string String239() => cache[239] ?? Decode(239, 7134, 13);

        public static string String240() => cache[240] ?? Decode(240, 7147, 46);

        public static string String241() => cache[241] ?? Decode(241, 7193, 6);

        public static string String242() => cache[242] ?? Decode(242, 7199, 9);

        public static string String243() => cache[243] ?? Decode(243, 7208, 24);

        public static string String244() => cache[244] ?? Decode(244, 7232, 9);

        public static string String245() => cache[245] ?? Decode(245, 7241, 6);

        public static string String246() => cache[246] ?? Decode(246, 7247, 8);

        public static string String247() => cache[247] ?? Decode(247, 7255, 8);

        public static string String248() => cache[248] ?? Decode(248, 7263, 39);

        public static string String249() => cache[249] ?? Decode(249, 7302, 3);

        public static string String250() => cache[250] ?? Decode(250, 7305, 38);

        public static string String251() => cache[251] ?? Decode(251, 7343, 19);

        public static string String252() => cache[252] ?? Decode(252, 7362, 54);

        public static string String253() => cache[253] ?? Decode(253, 7416, 9);

        public static string String254() => cache[254] ?? Decode(254, 7425, 44);

        public static string String255() => cache[255] ?? Decode(255, 7469, 10);

        public static string String256() => cache[256] ?? Decode(256, 7479, 45);

        public static string String257() => cache[257] ?? Decode(257, 7524, 8);

        public static string String258() => cache[258] ?? Decode(258, 7532, 10);

        public static string String259() => cache[259] ?? Decode(259, 7542, 12);

        public static string String260() => cache[260] ?? Decode(260, 7554, 8);

        /// <summary>
        /// A nine-byte slice from 7562. Entry 262 starts at 7571.
        /// </summary>
        public static string String261() => cache[261] ?? Decode(261, 7562, 9);

        public static string String262() => cache[262] ?? Decode(262, 7571, 33);

        public static string String263() => cache[263] ?? Decode(263, 7604, 4);

        public static string String264() => cache[264] ?? Decode(264, 7608, 4);

        public static string String265() => cache[265] ?? Decode(265, 7612, 9);

        public static string String266() => cache[266] ?? Decode(266, 7621, 15);

        public static string String267() => cache[267] ?? Decode(267, 7636, 6);

        public static string String268() => cache[268] ?? Decode(268, 7642, 4);

        public static string String269() => cache[269] ?? Decode(269, 7646, 11);

        public static string String270() => cache[270] ?? Decode(270, 7657, 11);

        public static string String271() => cache[271] ?? Decode(271, 7668, 7);

        public static string String272() => cache[272] ?? Decode(272, 7675, 5);

        public static string String273() => cache[273] ?? Decode(273, 7680, 5);

        public static string String274() => cache[274] ?? Decode(274, 7685, 8);

        public static string String275() => cache[275] ?? Decode(275, 7693, 24);

        public static string String276() => cache[276] ?? Decode(276, 7717, 8);

        public static string String277() => cache[277] ?? Decode(277, 7725, 13);

        public static string String278() => cache[278] ?? Decode(278, 7738, 4);

        public static string String279() => cache[279] ?? Decode(279, 7742, 45);

        public static string String280() => cache[280] ?? Decode(280, 7787, 18);

        public static string String281() => cache[281] ?? Decode(281, 7805, 6);

        public static string String282() => cache[282] ?? Decode(282, 7811, 17);

        public static string String283() => cache[283] ?? Decode(283, 7828, 23);

        public static string String284() => cache[284] ?? Decode(284, 7851, 20);

        public static string String285() => cache[285] ?? Decode(285, 7871, 7);

        public static string String286() => cache[286] ?? Decode(286, 7878, 10);

        public static string String287() => cache[287] ?? Decode(287, 7888, 8);

        public static string String288() => cache[288] ?? Decode(288, 7896, 7);

        public static string String289() => cache[289] ?? Decode(289, 7903, 12);

        public static string String290() => cache[290] ?? Decode(290, 7915, 9);

        public static string String291() => cache[291] ?? Decode(291, 7924, 17);

        public static string String292() => cache[292] ?? Decode(292, 7941, 6);

        public static string String293() => cache[293] ?? Decode(293, 7947, 11);

        public static string String294() => cache[294] ?? Decode(294, 7958, 11);

        public static string String295() => cache[295] ?? Decode(295, 7969, 17);

        public static string String296() => cache[296] ?? Decode(296, 7986, 10);

        public static string String297() => cache[297] ?? Decode(297, 7996, 22);

        public static string String298() => cache[298] ?? Decode(298, 8018, 13);

        public static string String299() => cache[299] ?? Decode(299, 8031, 14);

        public static string String300() => cache[300] ?? Decode(300, 8045, 12);

        public static string String301() => cache[301] ?? Decode(301, 8057, 17);

        public static string String302() => cache[302] ?? Decode(302, 8074, 8);

        public static string String303() => cache[303] ?? Decode(303, 8082, 8);

        public static string String304() => cache[304] ?? Decode(304, 8090, 12);

        public static string String305() => cache[305] ?? Decode(305, 8102, 16);

        public static string String306() => cache[306] ?? Decode(306, 8118, 9);

        public static string String307() => cache[307] ?? Decode(307, 8127, 11);

        public static string String308() => cache[308] ?? Decode(308, 8138, 16);

        public static string String309() => cache[309] ?? Decode(309, 8154, 19);

        public static string String310() => cache[310] ?? Decode(310, 8173, 22);

        public static string String311() => cache[311] ?? Decode(311, 8195, 45);

        public static string String312() => cache[312] ?? Decode(312, 8240, 6);

        public static string String313() => cache[313] ?? Decode(313, 8246, 6);

        /// <summary>
        /// 70 bytes from 8252, ending at 8322 where entry 315 starts.
        /// </summary>
        public static string String314() => cache[314] ?? Decode(314, 8252, 70);

        public static string String315() => cache[315] ?? Decode(315, 8322, 38);

        public static string String316() => cache[316] ?? Decode(316, 8360, 39);

        public static string String317() => cache[317] ?? Decode(317, 8399, 50);

        public static string String318() => cache[318] ?? Decode(318, 8449, 44);

        public static string String319() => cache[319] ?? Decode(319, 8493, 45);

        public static string String320() => cache[320] ?? Decode(320, 8538, 31);

        /// <summary>
        /// Two bytes from 8569. From here to the end the entries are mostly one to three bytes
        /// long.
        /// </summary>
        public static string String321() => cache[321] ?? Decode(321, 8569, 2);

        public static string String322() => cache[322] ?? Decode(322, 8571, 33);

        public static string String323() => cache[323] ?? Decode(323, 8604, 12);

        public static string String324() => cache[324] ?? Decode(324, 8616, 42);

        /// <summary>
        /// The one-byte entries from here through 333 sit back to back, apart from the three-byte
        /// entries 326 and 328. Adding or removing a byte in any of them shifts the offset of every
        /// entry after it.
        /// </summary>
        public static string String325() => cache[325] ?? Decode(325, 8658, 1);

        public static string String326() => cache[326] ?? Decode(326, 8659, 3);

        public static string String327() => cache[327] ?? Decode(327, 8662, 1);

        public static string String328() => cache[328] ?? Decode(328, 8663, 3);

        public static string String329() => cache[329] ?? Decode(329, 8666, 1);

        public static string String330() => cache[330] ?? Decode(330, 8667, 1);

        public static string String331() => cache[331] ?? Decode(331, 8668, 1);

        public static string String332() => cache[332] ?? Decode(332, 8669, 1);

        public static string String333() => cache[333] ?? Decode(333, 8670, 1);

        /// <summary>
        /// Three bytes from 8671, ending at 8674 where entry 335 starts.
        /// </summary>
        public static string String334() => cache[334] ?? Decode(334, 8671, 3);

        public static string String335() => cache[335] ?? Decode(335, 8674, 10);

        /// <summary>
        /// One byte at 8684, immediately before the final entry.
        /// </summary>
        public static string String336() => cache[336] ?? Decode(336, 8684, 1);

        /// <summary>
        /// The last slice is byte 8685 alone, so data must be at least 8686 bytes long for this
        /// accessor to work. A new entry appended after it would start at offset 8686 and use cache
        /// index 338, which means cache would also have to grow.
        /// </summary>
        public static string String337() => cache[337] ?? Decode(337, 8685, 1);
    }
}
