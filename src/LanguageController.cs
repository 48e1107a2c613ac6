/*
 * Each frame, while a tracked target is set, reads an exhibit number from the
 * TrackableEventHandler_WithOFFCard on the target or one of its parents. It then writes that
 * exhibit's Chinese title and description into two labels and clears the two English labels.
 * Numbers 1 to 9 each have fixed text. Any other number leaves all four labels as they were.
 */
using UnityEngine;
using Vuforia;

/// <summary>
/// Holds no state other than the four labels and the last number read, and does nothing until a
/// target is set in BrileVel.Configuration.Current.
/// </summary>
public class LanguageController : MonoBehaviour
    {
    /// <summary>
    /// In each case below, LanguageCNBT and LanguageENBT get the exhibit's title and the WB labels
    /// get its longer text.
    /// </summary>
    public UILabel LanguageCNBT;
    public UILabel LanguageCNWB;
    public UILabel LanguageENBT;
    public UILabel LanguageENWB;
    /// <summary>
    /// Copied from the handler each frame. Its starting value of 0 matches no case.
    /// </summary>
    private int LanguageState;



    // Update is called once per frame
    void Update()
    {
        // Nothing changes while no target is set, so the labels keep the text of the last exhibit
        // shown.
        if (BrileVel.Configuration.Current.TrackerObject != null)
        {
            // The target or one of its parents must carry TrackableEventHandler_WithOFFCard,
            // because GetComponentInParent searches the object itself and then its ancestors.
            LanguageState = BrileVel.Configuration.Current.TrackerObject.GetComponentInParent<TrackableEventHandler_WithOFFCard>().infoNum;
            // Runs every frame, so the same text is written again as long as the number does not
            // change.
            LanguageCNEN();
        }

    }

    void LanguageCNEN() 
    {
        // Each body starts with short lines of basic data separated by "\n", then a blank line and
        // a longer description. Long bodies are joined from several literals into one string.
        switch (LanguageState)
        {
            // Case values match the handler's infoNum numbers one to one.
            case 1:
                {
                    LanguageCNBT.text = "“修内司”铭衔环铜虎";
                    LanguageCNWB.text = "南宋绍兴五年（1135）\n长20厘米，宽9.5厘米，高8.2厘米\n1988年杭州市公安局移交浙江省博物馆藏" +
                                "\n\n卧虎，虎双目圆睁突起，双耳竖立，虎口衔环。四足伏卧，两前肢叠握，尾略下垂并甩至一侧。铜虎神态温和，制作精巧。腹部阴刻：“绍兴五年三月九日，修内司奉圣旨制造，并环重十斤。”"+
                                "铭文较浅。铭文记录了年号、制造机构、重量等。修内司是掌管宫殿、太庙修缮事务的机构。";
                    // The English labels are emptied for every exhibit, so no English text from an
                    // earlier exhibit remains.
                    LanguageENBT.text = "";
                    LanguageENWB.text = "";
                }
                break;
            case 2:
                {
                    LanguageCNBT.text = "“汉编钟”“太清宫”铭铜钟";
                    LanguageCNWB.text = "南宋\n长12.5厘米，高20.5厘米\n1957年浙江杭州西湖出水浙江省博物馆藏" +
                                "\n\n钟钮为两只相背的蒲牢，身体纠缠于一起，后肢共托一珠。古代神话传说中龙生九子，蒲牢为第四子，平生好音好吼，故而把蒲牢铸为钟钮以期钟声洪大远扬。钟钮之下“舞”部中央有六边形孔通钟腔，"+
                                "其外为两周回纹夹卷草纹。钟身两面每面有突出的“枚”十八颗，每组三颗，分六组横排。“钲”部一面铸出阳文“汉编钟”，另一面为“太清宫”。“鼓”部装饰有海水、凤鸟等纹样。";
                    LanguageENBT.text = "";
                    LanguageENWB.text = "";
                }
                break;
            case 3:
                {
                    LanguageCNBT.text = "大晟应钟";
                    // This body also has extra paragraphs, each separated by a blank line.
                    LanguageCNWB.text = "北宋崇宁三年至四年（1104—1105）\n长18.1厘米，宽13.9厘米，高28厘米\n征集临海市博物馆藏" +
                                "\n\n铜质。晚清时为台州路桥学人杨晨所藏，1951年由项士元征集入藏台州专区文管会（临海市博物馆前身）。大晟钟系北宋“大晟”府所铸造的宫廷乐器，按音阶排列，此钟属“应”，故称大晟应钟。钟钮为两条相对的夔龙，" +
                                "钟身饰云雷纹及乳钉纹，每面有乳钉十八颗，每组三颗，分六组横排。钲部正面阴刻篆书“大晟”二字，背面刻“应钟”。此枚“大晟应钟”为“大晟式”中型钟，即编钟，也是迄今所见“大晟式”中型钟中的唯一一件“应”钟，" +
                                "为推定该律上方紧邻的“清黄钟律”标准音高提供了实物依据。\n\n大晟钟是宋徽宗为推行大晟新乐乐律（即大晟律）而设计，是其重塑礼乐制度、推行新政的重要部分。铸于崇宁三至四年，式样仿照当时出土的春秋时期宋公成钟铸成。" +
                                "每一套编钟，计正声12，中声12，清声4（即黄钟、大吕、太簇、夹钟各一），共28枚以应二十八宿。计12编，共336枚。\n\n大晟编钟和其他汴京文物一样，于靖康二年北运，分至燕京和上京。运至燕京的大晟编钟，后因“晟”字犯金太宗讳，" +
                                "“大晟”被刮去改刻“大和”。有些因失散或淹没于地下而保留原款。现所知大晟编钟流传于世20余件，分散于开封市博物馆、辽宁省博物馆、故宫博物院、台北“故宫博物院”、加拿大多伦多国家博物馆、日本等。";
                    LanguageENBT.text = "";
                    LanguageENWB.text = "";
                }
                break;
            case 4:
                {
                    LanguageCNBT.text = "六曲葵口鎏金银盏";
                    LanguageCNWB.text = "北宋\n口径8.8厘米，底径5.7厘米，高3.7厘米，重48克\n1967年瑞安慧光塔出土浙江省博物馆藏" +
                                "\n\n银质鎏金。六曲葵花形口，弧腹，平底，口沿外侧与外腹壁錾刻繁缛花纹，以鱼子纹为地。造型美观，纹饰雅丽。";
                    LanguageENBT.text = "";
                    LanguageENWB.text = "";
                }
                break;
            case 5:
                {
                    LanguageCNBT.text = "兽面纹铜爵";
                    LanguageCNWB.text = "南宋\n通长18厘米，通高24.5厘米\n1954年浙江杭州环城西路出土浙江省博物馆藏" +
                                "\n\n礼器。前有倾注酒的流，流长而上翘，双柱立于流折后的口部，双柱较高，倒觚形柱帽，后部口沿收缩成尖状的尾。深腹，腹侧有一鋬可执。卵形底，下有三锥形足，三足外撇程度较大，断面呈三棱形。" +
                                "腹部饰两个折角兽面纹，兽面属分散组合型，角、耳、眉、眼、嘴等凸起，但彼此分离，以云雷纹为地。";
                    LanguageENBT.text = "";
                    LanguageENWB.text = "";
                }
                break;
            case 6:
                {
                    LanguageCNBT.text = "兽面纹铜尊";
                    LanguageCNWB.text = "南宋\n口径20.4厘米，高29.5厘米\n1954年浙江杭州环城西路出土浙江省博物馆藏" +
                                "\n\n礼器。三段筒形尊，喇叭形敞口，器口下逐渐内收，腹部微鼓，高圈足外撇。尊体四面各装饰一道纵向高扉棱，上端齐于口沿，使器体愈显庄重。尊体纹饰细密规整。喇叭口外饰一周变形蝉纹，共八个，尖部向上，" +
                                "下部为一周垂首折身小蚕纹。腰部和圈足以前后两面的扉棱为中心，饰两组兽面纹。通体以纤细云雷纹为地。此器器形、纹饰与故宫博物院所藏北宋宣和三年（1121）山尊极其相似，极有可能是以宣和山尊为母本制作的。";
                    LanguageENBT.text = "";
                    LanguageENWB.text = "";
                }
                break;
            case 7:
                {
                    LanguageCNBT.text = "玉琮";
                    // This body starts with measurements only, with no period line, each on its
                    // own line.
                    LanguageCNWB.text = "高8.9厘米\n上射径17.1-17.6厘米\n下射径16.5-17.5厘米\n孔外径5厘米\n孔内径3.8厘米\n余杭反山出土浙江省博物馆藏" +
                                "\n\n出土时平正地放置在墓主左肩上方。整器重约6500克，形体宽阔硕大，纹饰独特繁缛，为良渚文化玉琮之首，堪称“琮王”。器形外方内圆，上大下小，中间对钻圆孔。琮体四面直槽内上下各琢刻一“神徽”，为神人兽面图像，" +
                                "神人头戴羽冠，骑跨在一神兽上。整体图案采用浅浮雕和线刻技法雕琢而成。在呈角尺形的凸面上，纹样以转角为中轴线向两侧展开，上下两组抽象的神人兽面纹图案，兽面的两侧各浅浮雕一变形夸张的鸟纹，" +
                                "这种抽象的人兽组合结构，是良渚文化玉琮纹饰的基本特征。琮的功用说法不一，多数学者认为它是一种通天的法器。";
                    LanguageENBT.text = "";
                    LanguageENWB.text = "";
                }
                break;
            case 8:
                {
                    LanguageCNBT.text = "玉耳金钅和";
                    LanguageCNWB.text = "春秋\n口径11.2*14.2厘米\n高6厘米\n重285克\n1982年绍兴坡塘狮子山墓葬出土浙江省博物馆藏" +
                                "\n\n器身金质，锤打而成。椭圆形，敛口，卷沿，腹微鼓，平底。器腹两侧对称铆接一对环形玉耳，耳上琢刻精细卷云纹。整器均匀轻薄。钅和为中国古代的酒器或量器，迄今发现的此类先秦容器多为青铜质地，" +
                                "金质的仅此一件，弥足珍贵。金质器身与玉质器耳的完美结合，使得器物更显富丽尊贵，代表了先秦时期越地金器制作的工艺水平。";
                    LanguageENBT.text = "";
                    LanguageENWB.text = "";
                }
                break;
            // Nine is the highest number handled, so larger values fall through the switch and
            // change nothing.
            case 9:
                {
                    LanguageCNBT.text = "长方形铜鼎";
                    LanguageCNWB.text = "南宋\n长15厘米\n宽12.7厘米\n通高21厘米\n20世纪50年浙江杭州武林门外城墙下出土浙江省博物馆藏" +
                                "\n\n鼎口呈长方形，方沿内折，短颈，颈部两侧各设一附耳，四袋形腹，有明显裆缝。中空的柱形足上分饰八组简化象纹，仅突出象的眼睛和耳朵，侧视，组成四个完整的象首。";
                    LanguageENBT.text = "";
                    LanguageENWB.text = "";
                }
                break;
        }
    }

}
