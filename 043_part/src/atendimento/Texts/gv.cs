/*
 * Returns strings 9790 to 10069 by number: each method reads slot N of hc and returns it when it
 * is not null. Only a null slot leads to a call of hd with N and two more numbers; if hd also
 * returns null, the method does too, since ?? then yields its right operand. The methods never
 * write to hc, so a slot that stays null sends every call for that entry to hd again. In all 280
 * methods, the second hd argument equals the previous call's second plus third argument, starting
 * at 605561.
 */
namespace atendimento.Texts
{
internal partial class gv
{
    /// <summary>
    /// The method number, the hc index and the first hd argument are all 9790; they must stay
    /// equal, or the method reads one slot and passes another number to hd. An empty string in hc
    /// is not null, so it is returned without calling hd.
    /// </summary>
    public static string Text9790() => hc[9790] ?? hd(9790, 605561, 2);
    /// <summary>
    /// 605563 is 605561 plus the previous call's 2; Text9790 through Text9804 each pass 2, so their
    /// second arguments rise by exactly 2 from method to method, ending at 605589.
    /// </summary>
    public static string Text9791() => hc[9791] ?? hd(9791, 605563, 2);
    public static string Text9792() => hc[9792] ?? hd(9792, 605565, 2);
    public static string Text9793() => hc[9793] ?? hd(9793, 605567, 2);
    public static string Text9794() => hc[9794] ?? hd(9794, 605569, 2);
    public static string Text9795() => hc[9795] ?? hd(9795, 605571, 2);
    public static string Text9796() => hc[9796] ?? hd(9796, 605573, 2);
    public static string Text9797() => hc[9797] ?? hd(9797, 605575, 2);
    public static string Text9798() => hc[9798] ?? hd(9798, 605577, 2);
    public static string Text9799() => hc[9799] ?? hd(9799, 605579, 2);
    public static string Text9800() => hc[9800] ?? hd(9800, 605581, 2);
    public static string Text9801() => hc[9801] ?? hd(9801, 605583, 2);
    public static string Text9802() => hc[9802] ?? hd(9802, 605585, 2);
    public static string Text9803() => hc[9803] ?? hd(9803, 605587, 2);
    public static string Text9804() => hc[9804] ?? hd(9804, 605589, 2);
    /// <summary>
    /// The third argument grows from 2 to 11 here, and Text9806 starts at 605591 + 11 = 605602;
    /// changing this 11 means every later second argument must move by the same amount to keep the
    /// chain.
    /// </summary>
    public static string Text9805() => hc[9805] ?? hd(9805, 605591, 11);
    public static string Text9806() => hc[9806] ?? hd(9806, 605602, 8);
    public static string Text9807() => hc[9807] ?? hd(9807, 605610, 11);
    public static string Text9808() => hc[9808] ?? hd(9808, 605621, 15);
    /// <summary>
    /// 605621 + 15 = 605636 for Text9809; the third argument changes almost every call in this
    /// stretch, so each second argument must come from its own predecessor.
    /// </summary>
    public static string Text9809() => hc[9809] ?? hd(9809, 605636, 20);
    public static string Text9810() => hc[9810] ?? hd(9810, 605656, 13);
    public static string Text9811() => hc[9811] ?? hd(9811, 605669, 17);
    public static string Text9812() => hc[9812] ?? hd(9812, 605686, 20);
    public static string Text9813() => hc[9813] ?? hd(9813, 605706, 21);
    public static string Text9814() => hc[9814] ?? hd(9814, 605727, 11);
    public static string Text9815() => hc[9815] ?? hd(9815, 605738, 11);
    public static string Text9816() => hc[9816] ?? hd(9816, 605749, 12);
    public static string Text9817() => hc[9817] ?? hd(9817, 605761, 12);
    public static string Text9818() => hc[9818] ?? hd(9818, 605773, 10);
    public static string Text9819() => hc[9819] ?? hd(9819, 605783, 11);
    /// <summary>
    /// 34 is the largest third argument of the calls so far; the chain still holds, with 605794 +
    /// 34 = 605828 passed by Text9821.
    /// </summary>
    public static string Text9820() => hc[9820] ?? hd(9820, 605794, 34);
    public static string Text9821() => hc[9821] ?? hd(9821, 605828, 12);
    public static string Text9822() => hc[9822] ?? hd(9822, 605840, 12);
    public static string Text9823() => hc[9823] ?? hd(9823, 605852, 20);
    public static string Text9824() => hc[9824] ?? hd(9824, 605872, 13);
    public static string Text9825() => hc[9825] ?? hd(9825, 605885, 31);
    public static string Text9826() => hc[9826] ?? hd(9826, 605916, 21);
    public static string Text9827() => hc[9827] ?? hd(9827, 605937, 8);
    /// <summary>
    /// 605945 + 76 = 606021, the second argument of Text9829; no fixed step predicts these values,
    /// since the third argument varies from call to call.
    /// </summary>
    public static string Text9828() => hc[9828] ?? hd(9828, 605945, 76);
    public static string Text9829() => hc[9829] ?? hd(9829, 606021, 15);
    public static string Text9830() => hc[9830] ?? hd(9830, 606036, 11);
    /// <summary>
    /// Text9831 through Text9854 all pass 7, so their second arguments run 606047, 606054 and so on
    /// to 606208, and Text9855 picks up at 606208 + 7 = 606215.
    /// </summary>
    public static string Text9831() => hc[9831] ?? hd(9831, 606047, 7);
    public static string Text9832() => hc[9832] ?? hd(9832, 606054, 7);
    public static string Text9833() => hc[9833] ?? hd(9833, 606061, 7);
    public static string Text9834() => hc[9834] ?? hd(9834, 606068, 7);
    public static string Text9835() => hc[9835] ?? hd(9835, 606075, 7);
    public static string Text9836() => hc[9836] ?? hd(9836, 606082, 7);
    public static string Text9837() => hc[9837] ?? hd(9837, 606089, 7);
    public static string Text9838() => hc[9838] ?? hd(9838, 606096, 7);
    public static string Text9839() => hc[9839] ?? hd(9839, 606103, 7);
    public static string Text9840() => hc[9840] ?? hd(9840, 606110, 7);
    public static string Text9841() => hc[9841] ?? hd(9841, 606117, 7);
    public static string Text9842() => hc[9842] ?? hd(9842, 606124, 7);
    public static string Text9843() => hc[9843] ?? hd(9843, 606131, 7);
    public static string Text9844() => hc[9844] ?? hd(9844, 606138, 7);
    /// <summary>
    /// 606131 + 7 = 606138; deleting one of these calls that pass 7 would mean lowering every later
    /// second argument by 7.
    /// </summary>
    public static string Text9845() => hc[9845] ?? hd(9845, 606145, 7);
    public static string Text9846() => hc[9846] ?? hd(9846, 606152, 7);
    public static string Text9847() => hc[9847] ?? hd(9847, 606159, 7);
    public static string Text9848() => hc[9848] ?? hd(9848, 606166, 7);
    public static string Text9849() => hc[9849] ?? hd(9849, 606173, 7);
    public static string Text9850() => hc[9850] ?? hd(9850, 606180, 7);
    public static string Text9851() => hc[9851] ?? hd(9851, 606187, 7);
    public static string Text9852() => hc[9852] ?? hd(9852, 606194, 7);
    public static string Text9853() => hc[9853] ?? hd(9853, 606201, 7);
    public static string Text9854() => hc[9854] ?? hd(9854, 606208, 7);
    /// <summary>
    /// The run of 7s ends here with 27; Text9856 begins at 606215 + 27 = 606242.
    /// </summary>
    public static string Text9855() => hc[9855] ?? hd(9855, 606215, 27);
    public static string Text9856() => hc[9856] ?? hd(9856, 606242, 10);
    public static string Text9857() => hc[9857] ?? hd(9857, 606252, 36);
    public static string Text9858() => hc[9858] ?? hd(9858, 606288, 34);
    /// <summary>
    /// 111 follows a 34: 606288 + 34 = 606322 gives this call's second argument, and 606322 + 111 =
    /// 606433 gives the second argument of Text9860.
    /// </summary>
    public static string Text9859() => hc[9859] ?? hd(9859, 606322, 111);
    public static string Text9860() => hc[9860] ?? hd(9860, 606433, 102);
    public static string Text9861() => hc[9861] ?? hd(9861, 606535, 21);
    public static string Text9862() => hc[9862] ?? hd(9862, 606556, 119);
    public static string Text9863() => hc[9863] ?? hd(9863, 606675, 113);
    public static string Text9864() => hc[9864] ?? hd(9864, 606788, 22);
    public static string Text9865() => hc[9865] ?? hd(9865, 606810, 18);
    public static string Text9866() => hc[9866] ?? hd(9866, 606828, 11);
    /// <summary>
    /// 606839 + 69 = 606908 for Text9868, which passes 13.
    /// </summary>
    public static string Text9867() => hc[9867] ?? hd(9867, 606839, 69);
    public static string Text9868() => hc[9868] ?? hd(9868, 606908, 13);
    public static string Text9869() => hc[9869] ?? hd(9869, 606921, 7);
    public static string Text9870() => hc[9870] ?? hd(9870, 606928, 54);
    public static string Text9871() => hc[9871] ?? hd(9871, 606982, 17);
    public static string Text9872() => hc[9872] ?? hd(9872, 606999, 13);
    public static string Text9873() => hc[9873] ?? hd(9873, 607012, 48);
    public static string Text9874() => hc[9874] ?? hd(9874, 607060, 36);
    public static string Text9875() => hc[9875] ?? hd(9875, 607096, 13);
    public static string Text9876() => hc[9876] ?? hd(9876, 607109, 40);
    public static string Text9877() => hc[9877] ?? hd(9877, 607149, 8);
    public static string Text9878() => hc[9878] ?? hd(9878, 607157, 110);
    public static string Text9879() => hc[9879] ?? hd(9879, 607267, 39);
    public static string Text9880() => hc[9880] ?? hd(9880, 607306, 30);
    public static string Text9881() => hc[9881] ?? hd(9881, 607336, 9);
    public static string Text9882() => hc[9882] ?? hd(9882, 607345, 21);
    /// <summary>
    /// 309 is several times the third arguments of its neighbours, yet Text9884 still starts
    /// exactly at 607366 + 309 = 607675, so long and short calls are chained the same way.
    /// </summary>
    public static string Text9883() => hc[9883] ?? hd(9883, 607366, 309);
    public static string Text9884() => hc[9884] ?? hd(9884, 607675, 58);
    public static string Text9885() => hc[9885] ?? hd(9885, 607733, 35);
    public static string Text9886() => hc[9886] ?? hd(9886, 607768, 67);
    public static string Text9887() => hc[9887] ?? hd(9887, 607835, 55);
    public static string Text9888() => hc[9888] ?? hd(9888, 607890, 45);
    public static string Text9889() => hc[9889] ?? hd(9889, 607935, 75);
    /// <summary>
    /// Because the chain is unbroken, any method's second argument equals 605561 plus the sum of
    /// all earlier third arguments; here that sum is 608010 - 605561 = 2449, and Text9891 starts at
    /// 608010 + 123 = 608133.
    /// </summary>
    public static string Text9890() => hc[9890] ?? hd(9890, 608010, 123);
    public static string Text9891() => hc[9891] ?? hd(9891, 608133, 97);
    public static string Text9892() => hc[9892] ?? hd(9892, 608230, 49);
    public static string Text9893() => hc[9893] ?? hd(9893, 608279, 112);
    public static string Text9894() => hc[9894] ?? hd(9894, 608391, 68);
    public static string Text9895() => hc[9895] ?? hd(9895, 608459, 48);
    public static string Text9896() => hc[9896] ?? hd(9896, 608507, 47);
    public static string Text9897() => hc[9897] ?? hd(9897, 608554, 59);
    public static string Text9898() => hc[9898] ?? hd(9898, 608613, 91);
    public static string Text9899() => hc[9899] ?? hd(9899, 608704, 102);
    public static string Text9900() => hc[9900] ?? hd(9900, 608806, 75);
    /// <summary>
    /// 608881 + 41 = 608922 for Text9902; the third argument has no link to the method number, so
    /// it cannot be derived from 9901.
    /// </summary>
    public static string Text9901() => hc[9901] ?? hd(9901, 608881, 41);
    public static string Text9902() => hc[9902] ?? hd(9902, 608922, 67);
    public static string Text9903() => hc[9903] ?? hd(9903, 608989, 59);
    public static string Text9904() => hc[9904] ?? hd(9904, 609048, 69);
    public static string Text9905() => hc[9905] ?? hd(9905, 609117, 95);
    public static string Text9906() => hc[9906] ?? hd(9906, 609212, 80);
    public static string Text9907() => hc[9907] ?? hd(9907, 609292, 53);
    public static string Text9908() => hc[9908] ?? hd(9908, 609345, 54);
    public static string Text9909() => hc[9909] ?? hd(9909, 609399, 38);
    public static string Text9910() => hc[9910] ?? hd(9910, 609437, 48);
    /// <summary>
    /// 609485 + 122 = 609607 for Text9912, which then passes only 8; the next second argument is
    /// 609607 + 8 = 609615.
    /// </summary>
    public static string Text9911() => hc[9911] ?? hd(9911, 609485, 122);
    public static string Text9912() => hc[9912] ?? hd(9912, 609607, 8);
    public static string Text9913() => hc[9913] ?? hd(9913, 609615, 24);
    public static string Text9914() => hc[9914] ?? hd(9914, 609639, 17);
    /// <summary>
    /// Another long call: 609656 + 291 = 609947, the second argument of Text9916.
    /// </summary>
    public static string Text9915() => hc[9915] ?? hd(9915, 609656, 291);
    public static string Text9916() => hc[9916] ?? hd(9916, 609947, 55);
    public static string Text9917() => hc[9917] ?? hd(9917, 610002, 49);
    public static string Text9918() => hc[9918] ?? hd(9918, 610051, 49);
    public static string Text9919() => hc[9919] ?? hd(9919, 610100, 25);
    public static string Text9920() => hc[9920] ?? hd(9920, 610125, 60);
    /// <summary>
    /// Text9921 and Text9922 both pass 75, so their second arguments differ by 75, 610185 and
    /// 610260, and Text9923 starts at 610335.
    /// </summary>
    public static string Text9921() => hc[9921] ?? hd(9921, 610185, 75);
    public static string Text9922() => hc[9922] ?? hd(9922, 610260, 75);
    public static string Text9923() => hc[9923] ?? hd(9923, 610335, 39);
    public static string Text9924() => hc[9924] ?? hd(9924, 610374, 65);
    public static string Text9925() => hc[9925] ?? hd(9925, 610439, 37);
    public static string Text9926() => hc[9926] ?? hd(9926, 610476, 54);
    public static string Text9927() => hc[9927] ?? hd(9927, 610530, 15);
    public static string Text9928() => hc[9928] ?? hd(9928, 610545, 46);
    /// <summary>
    /// 610591 + 32 = 610623, the second argument of Text9930.
    /// </summary>
    public static string Text9929() => hc[9929] ?? hd(9929, 610591, 32);
    public static string Text9930() => hc[9930] ?? hd(9930, 610623, 57);
    public static string Text9931() => hc[9931] ?? hd(9931, 610680, 61);
    public static string Text9932() => hc[9932] ?? hd(9932, 610741, 17);
    public static string Text9933() => hc[9933] ?? hd(9933, 610758, 73);
    public static string Text9934() => hc[9934] ?? hd(9934, 610831, 74);
    public static string Text9935() => hc[9935] ?? hd(9935, 610905, 63);
    /// <summary>
    /// 610968 + 31 = 610999 for Text9937, which passes 63 like Text9935.
    /// </summary>
    public static string Text9936() => hc[9936] ?? hd(9936, 610968, 31);
    public static string Text9937() => hc[9937] ?? hd(9937, 610999, 63);
    public static string Text9938() => hc[9938] ?? hd(9938, 611062, 57);
    public static string Text9939() => hc[9939] ?? hd(9939, 611119, 61);
    public static string Text9940() => hc[9940] ?? hd(9940, 611180, 65);
    public static string Text9941() => hc[9941] ?? hd(9941, 611245, 71);
    public static string Text9942() => hc[9942] ?? hd(9942, 611316, 60);
    public static string Text9943() => hc[9943] ?? hd(9943, 611376, 51);
    public static string Text9944() => hc[9944] ?? hd(9944, 611427, 53);
    public static string Text9945() => hc[9945] ?? hd(9945, 611480, 57);
    public static string Text9946() => hc[9946] ?? hd(9946, 611537, 78);
    public static string Text9947() => hc[9947] ?? hd(9947, 611615, 64);
    public static string Text9948() => hc[9948] ?? hd(9948, 611679, 52);
    public static string Text9949() => hc[9949] ?? hd(9949, 611731, 56);
    public static string Text9950() => hc[9950] ?? hd(9950, 611787, 70);
    public static string Text9951() => hc[9951] ?? hd(9951, 611857, 52);
    public static string Text9952() => hc[9952] ?? hd(9952, 611909, 24);
    /// <summary>
    /// 611933 + 353 = 612286 is where Text9954 starts, with a third argument of only 12.
    /// </summary>
    public static string Text9953() => hc[9953] ?? hd(9953, 611933, 353);
    public static string Text9954() => hc[9954] ?? hd(9954, 612286, 12);
    public static string Text9955() => hc[9955] ?? hd(9955, 612298, 200);
    public static string Text9956() => hc[9956] ?? hd(9956, 612498, 217);
    public static string Text9957() => hc[9957] ?? hd(9957, 612715, 209);
    public static string Text9958() => hc[9958] ?? hd(9958, 612924, 14);
    public static string Text9959() => hc[9959] ?? hd(9959, 612938, 203);
    public static string Text9960() => hc[9960] ?? hd(9960, 613141, 191);
    public static string Text9961() => hc[9961] ?? hd(9961, 613332, 9);
    /// <summary>
    /// Text9962 and Text9964 both pass 365 with the 9 of Text9963 between them: 613341 + 365 =
    /// 613706, then 613706 + 9 = 613715, the second argument of Text9964.
    /// </summary>
    public static string Text9962() => hc[9962] ?? hd(9962, 613341, 365);
    public static string Text9963() => hc[9963] ?? hd(9963, 613706, 9);
    public static string Text9964() => hc[9964] ?? hd(9964, 613715, 365);
    /// <summary>
    /// 389 here, then 167 for Text9966 at 614080 + 389 = 614469.
    /// </summary>
    public static string Text9965() => hc[9965] ?? hd(9965, 614080, 389);
    public static string Text9966() => hc[9966] ?? hd(9966, 614469, 167);
    public static string Text9967() => hc[9967] ?? hd(9967, 614636, 31);
    public static string Text9968() => hc[9968] ?? hd(9968, 614667, 151);
    public static string Text9969() => hc[9969] ?? hd(9969, 614818, 12);
    public static string Text9970() => hc[9970] ?? hd(9970, 614830, 165);
    public static string Text9971() => hc[9971] ?? hd(9971, 614995, 9);
    public static string Text9972() => hc[9972] ?? hd(9972, 615004, 181);
    /// <summary>
    /// 615185 + 158 = 615343; Text9974 and Text9975 then pass 254 and 253, starting at 615343 and
    /// 615597.
    /// </summary>
    public static string Text9973() => hc[9973] ?? hd(9973, 615185, 158);
    public static string Text9974() => hc[9974] ?? hd(9974, 615343, 254);
    public static string Text9975() => hc[9975] ?? hd(9975, 615597, 253);
    public static string Text9976() => hc[9976] ?? hd(9976, 615850, 111);
    /// <summary>
    /// 615961 + 368 = 616329 for Text9978; a wrong third argument anywhere before this line would
    /// leave this and every later second argument out of step with the chain.
    /// </summary>
    public static string Text9977() => hc[9977] ?? hd(9977, 615961, 368);
    public static string Text9978() => hc[9978] ?? hd(9978, 616329, 200);
    public static string Text9979() => hc[9979] ?? hd(9979, 616529, 17);
    public static string Text9980() => hc[9980] ?? hd(9980, 616546, 182);
    public static string Text9981() => hc[9981] ?? hd(9981, 616728, 202);
    public static string Text9982() => hc[9982] ?? hd(9982, 616930, 189);
    public static string Text9983() => hc[9983] ?? hd(9983, 617119, 18);
    public static string Text9984() => hc[9984] ?? hd(9984, 617137, 198);
    public static string Text9985() => hc[9985] ?? hd(9985, 617335, 217);
    /// <summary>
    /// Short and long third arguments alternate from Text9986 to Text9992, 14, 192, 15, 193, 15,
    /// 182, 12; here 617552 + 14 = 617566.
    /// </summary>
    public static string Text9986() => hc[9986] ?? hd(9986, 617552, 14);
    public static string Text9987() => hc[9987] ?? hd(9987, 617566, 192);
    public static string Text9988() => hc[9988] ?? hd(9988, 617758, 15);
    public static string Text9989() => hc[9989] ?? hd(9989, 617773, 193);
    public static string Text9990() => hc[9990] ?? hd(9990, 617966, 15);
    public static string Text9991() => hc[9991] ?? hd(9991, 617981, 182);
    public static string Text9992() => hc[9992] ?? hd(9992, 618163, 12);
    /// <summary>
    /// 489 is the largest third argument of all 280 calls; 618175 + 489 = 618664 is the second
    /// argument of Text9994.
    /// </summary>
    public static string Text9993() => hc[9993] ?? hd(9993, 618175, 489);
    public static string Text9994() => hc[9994] ?? hd(9994, 618664, 169);
    public static string Text9995() => hc[9995] ?? hd(9995, 618833, 17);
    public static string Text9996() => hc[9996] ?? hd(9996, 618850, 202);
    public static string Text9997() => hc[9997] ?? hd(9997, 619052, 14);
    public static string Text9998() => hc[9998] ?? hd(9998, 619066, 179);
    /// <summary>
    /// Text9999 passes 362 from 619245; the following second argument is 619245 + 362 = 619607.
    /// </summary>
    public static string Text9999() => hc[9999] ?? hd(9999, 619245, 362);
    /// <summary>
    /// Text10000 and Text10001 both pass 315, so 619607 + 315 = 619922 and 619922 + 315 = 620237
    /// give the next two second arguments.
    /// </summary>
    public static string Text10000() => hc[10000] ?? hd(10000, 619607, 315);
    public static string Text10001() => hc[10001] ?? hd(10001, 619922, 315);
    public static string Text10002() => hc[10002] ?? hd(10002, 620237, 156);
    public static string Text10003() => hc[10003] ?? hd(10003, 620393, 134);
    public static string Text10004() => hc[10004] ?? hd(10004, 620527, 138);
    /// <summary>
    /// 620665 + 231 = 620896, where Text10006 starts with 27.
    /// </summary>
    public static string Text10005() => hc[10005] ?? hd(10005, 620665, 231);
    public static string Text10006() => hc[10006] ?? hd(10006, 620896, 27);
    /// <summary>
    /// 620923 + 337 = 621260, then 621260 + 343 = 621603; these are the last calls with a third
    /// argument above 300.
    /// </summary>
    public static string Text10007() => hc[10007] ?? hd(10007, 620923, 337);
    public static string Text10008() => hc[10008] ?? hd(10008, 621260, 343);
    public static string Text10009() => hc[10009] ?? hd(10009, 621603, 18);
    public static string Text10010() => hc[10010] ?? hd(10010, 621621, 74);
    public static string Text10011() => hc[10011] ?? hd(10011, 621695, 37);
    public static string Text10012() => hc[10012] ?? hd(10012, 621732, 25);
    public static string Text10013() => hc[10013] ?? hd(10013, 621757, 67);
    public static string Text10014() => hc[10014] ?? hd(10014, 621824, 17);
    /// <summary>
    /// Text10015 passes 7 from 621841, and Text10016 starts at 621848.
    /// </summary>
    public static string Text10015() => hc[10015] ?? hd(10015, 621841, 7);
    public static string Text10016() => hc[10016] ?? hd(10016, 621848, 46);
    public static string Text10017() => hc[10017] ?? hd(10017, 621894, 38);
    public static string Text10018() => hc[10018] ?? hd(10018, 621932, 14);
    public static string Text10019() => hc[10019] ?? hd(10019, 621946, 45);
    public static string Text10020() => hc[10020] ?? hd(10020, 621991, 62);
    /// <summary>
    /// Text10021 through Text10031 mostly pass 8, broken by 13 at Text10023 and 11 at Text10026:
    /// 622061 + 8 = 622069, then 622069 + 13 = 622082.
    /// </summary>
    public static string Text10021() => hc[10021] ?? hd(10021, 622053, 8);
    public static string Text10022() => hc[10022] ?? hd(10022, 622061, 8);
    public static string Text10023() => hc[10023] ?? hd(10023, 622069, 13);
    public static string Text10024() => hc[10024] ?? hd(10024, 622082, 8);
    public static string Text10025() => hc[10025] ?? hd(10025, 622090, 8);
    public static string Text10026() => hc[10026] ?? hd(10026, 622098, 11);
    public static string Text10027() => hc[10027] ?? hd(10027, 622109, 8);
    public static string Text10028() => hc[10028] ?? hd(10028, 622117, 8);
    public static string Text10029() => hc[10029] ?? hd(10029, 622125, 8);
    public static string Text10030() => hc[10030] ?? hd(10030, 622133, 8);
    public static string Text10031() => hc[10031] ?? hd(10031, 622141, 8);
    public static string Text10032() => hc[10032] ?? hd(10032, 622149, 14);
    public static string Text10033() => hc[10033] ?? hd(10033, 622163, 6);
    public static string Text10034() => hc[10034] ?? hd(10034, 622169, 17);
    public static string Text10035() => hc[10035] ?? hd(10035, 622186, 10);
    public static string Text10036() => hc[10036] ?? hd(10036, 622196, 13);
    public static string Text10037() => hc[10037] ?? hd(10037, 622209, 12);
    public static string Text10038() => hc[10038] ?? hd(10038, 622221, 14);
    public static string Text10039() => hc[10039] ?? hd(10039, 622235, 19);
    public static string Text10040() => hc[10040] ?? hd(10040, 622254, 12);
    public static string Text10041() => hc[10041] ?? hd(10041, 622266, 14);
    public static string Text10042() => hc[10042] ?? hd(10042, 622280, 8);
    public static string Text10043() => hc[10043] ?? hd(10043, 622288, 9);
    /// <summary>
    /// 71 between two 9s: 622288 + 9 = 622297, 622297 + 71 = 622368, 622368 + 9 = 622377.
    /// </summary>
    public static string Text10044() => hc[10044] ?? hd(10044, 622297, 71);
    public static string Text10045() => hc[10045] ?? hd(10045, 622368, 9);
    public static string Text10046() => hc[10046] ?? hd(10046, 622377, 24);
    public static string Text10047() => hc[10047] ?? hd(10047, 622401, 12);
    public static string Text10048() => hc[10048] ?? hd(10048, 622413, 12);
    public static string Text10049() => hc[10049] ?? hd(10049, 622425, 19);
    /// <summary>
    /// 622444 + 20 = 622464, the second argument of Text10051.
    /// </summary>
    public static string Text10050() => hc[10050] ?? hd(10050, 622444, 20);
    public static string Text10051() => hc[10051] ?? hd(10051, 622464, 11);
    public static string Text10052() => hc[10052] ?? hd(10052, 622475, 25);
    public static string Text10053() => hc[10053] ?? hd(10053, 622500, 8);
    public static string Text10054() => hc[10054] ?? hd(10054, 622508, 16);
    public static string Text10055() => hc[10055] ?? hd(10055, 622524, 5);
    public static string Text10056() => hc[10056] ?? hd(10056, 622529, 13);
    public static string Text10057() => hc[10057] ?? hd(10057, 622542, 10);
    /// <summary>
    /// 622552 + 14 = 622566, then 20 and 36 for the next two calls.
    /// </summary>
    public static string Text10058() => hc[10058] ?? hd(10058, 622552, 14);
    public static string Text10059() => hc[10059] ?? hd(10059, 622566, 20);
    public static string Text10060() => hc[10060] ?? hd(10060, 622586, 36);
    public static string Text10061() => hc[10061] ?? hd(10061, 622622, 60);
    public static string Text10062() => hc[10062] ?? hd(10062, 622682, 8);
    /// <summary>
    /// Small third arguments 3, 6 and 2 come in a row: 622690 + 3 = 622693, 622693 + 6 = 622699,
    /// 622699 + 2 = 622701.
    /// </summary>
    public static string Text10063() => hc[10063] ?? hd(10063, 622690, 3);
    public static string Text10064() => hc[10064] ?? hd(10064, 622693, 6);
    public static string Text10065() => hc[10065] ?? hd(10065, 622699, 2);
    /// <summary>
    /// After the 2 of Text10065, this call passes 62 from 622701, so Text10067 starts at 622763.
    /// </summary>
    public static string Text10066() => hc[10066] ?? hd(10066, 622701, 62);
    public static string Text10067() => hc[10067] ?? hd(10067, 622763, 59);
    public static string Text10068() => hc[10068] ?? hd(10068, 622822, 10);
    /// <summary>
    /// Text10069 is the last method, at 622832 with third argument 10; a further entry kept in the
    /// same chain would use 10070 as its number, hc index and first argument, and 622842 as its
    /// second argument, and 622842 - 605561 = 17281 is the sum of all 280 third arguments.
    /// </summary>
    public static string Text10069() => hc[10069] ?? hd(10069, 622832, 10);
}
}
