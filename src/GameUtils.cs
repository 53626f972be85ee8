/*
 * Static helpers shared across the game: seeding and drawing from the single ZRandom generator,
 * copying arrays and lists, set-like operations on int lists, formatting second counts as clock
 * strings, "%s" substitution, screening text against a word list loaded through AssetManager, and
 * fetching text by id through ChartManager. Random and nextInt draw from whichever generator
 * SetSeed or CreateRandomSeed last installed, so one seed replays one sequence.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

//游戏工具类
public class GameUtils {
    //设置随机种子
    public static void SetSeed(int seed)
    {
        // Rebuilds ZRandom's generator with this seed. Calling Random or nextInt before any seed
        // is set fails, because the generator is still null.
        ZRandom.Set_HashCode(seed);
    }
    //获得随机种子
    public static int CreateRandomSeed()
    {
        return ZRandom.Create_HashCode();
    }
    //获得随机数
    public static int Random(int min,int max)
    {
        // Next excludes max, so Random(1, 10) yields 1 to 9. When min equals max it returns min,
        // and when min is greater than max it throws.
        return ZRandom.Random.Next(min,max);
    }
    //获得随机数 0~max
    public static int nextInt(int max)
    {
        return ZRandom.Random.Next(0, max);
    }
    /// <summary>
    /// src 源数组 srcpos 源首位置 dest目标数组 destpos 目标首位置 length copy长度
    /// </summary>
    /// <param name="src"></param>
    /// <param name="srcPos"></param>
    /// <param name="dest"></param>
    /// <param name="destPos"></param>
    /// <param name="length"></param>
    public static void arraycopy<T>(T[] src,int srcPos,T[] dest,int destPos,int length)
    {
        // Copies front to back with no checks of its own. A length of 0 copies nothing, and an
        // index past either array's end throws IndexOutOfRangeException.
        for (var i=0;i<length;i++)
        {
            dest[destPos+i] = src[srcPos+i];
        }
    }
    /// <summary>
    /// copy数组
    /// </summary>
    public static void arraycopy<T>(T[,] src,ref T[,] dest) {
        // Both bounds come from src, so dest must be at least as large in each dimension.
        for (var i = 0; i < src.GetLength(0); i++) {
            for (var j = 0; j < src.GetLength(1); j++)
            {
                dest[i,j] = src[i,j];
            }
        }
    }
    public static string CreateRandomSudu(int seed,int level)
    {
        var code = string.Empty;
        GameCore.zhengdiaoCode = seed;
        var core = new SudokuCore(seed,level);
        var ge = core.mySudoku();
        for (var i = 0; i < ge.GetLength(0); i++)
        {
            for (var j = 0; j < ge.GetLength(1); j++)
            {
                // Cells are appended row by row in string form, so a 2×2 grid {{1,2},{3,4}} gives
                // "1234".
                code = code + string.Empty + ge[i, j];
            }
        }
        return code;
    }
    /// <summary>
    /// source集合 - child集合 == source集合剩余
    /// </summary>
    /// <param name="source"></param>
    /// <param name="child"></param>
    /// <returns></returns>
    public static List<int> SetSubtract(List<int> source,List<int> child)
    {
        for (var i = 0;i< child.Count;i++)
        {
            // Changes source in place and returns that same list. Remove drops only the first
            // match, so [1,2,2,3] minus [2] leaves [1,2,3].
            source.Remove(child[i]);
        }
        return source;
    }
    //l1集合包含l2集合 返回false | 否则返回true
    public static bool DontContainsList(List<int> l1,List<int> l2)
    {
        bool containe = false;
        for (var i = 0;i<l2.Count;i++)
        {
            if (!l1.Contains(l2[i])) {
                containe = true;
                break;
            }
        }
        return containe;
    }
    //数组转list
    public static List<T> CopyArrays<T>(T[] array)
    {
        var list = new List<T>();
        for (var i = 0;i<array.Length;i++)
        {
            list.Add(array[i]);
        }
        return list;
    }
    /// <summary>
    /// 按照行 列取数据
    /// </summary>
    /// <returns></returns>
    public static List<int> GetListRangeColumn(List<int> list,int row,int column)
    {
        var result =new List<int>();
        for (var index=0;index<list.Count;index++)
        {
            // row acts as the row width. With 9 items, row 3 and column 1 select indices 1, 4 and
            // 7, and row 0 throws DivideByZeroException.
            if (index % row == column)
            {
                result.Add(list[index]);
            }
        }
        return result;
    }
    //列表相加
    public static List<int> ListPlus(List<int> list1,List<int> list2)
    {
        var result = new List<int>();
        for (var i=0;i<list1.Count;i++)
        {
            result.Add(list1[i]);
        }
        for (var i = 0; i < list2.Count; i++)
        {
            result.Add(list2[i]);
        }
        return result;
    }
    //list1 - list2 (location=length)
    public static List<int> ListPlus2(List<int> list1, List<int> list2,int length)
    {
        var result = new List<int>();
        // Interleaves blocks of length items, each list1 block followed by the matching list2
        // block: [1,2,3,4] and [5,6,7,8] with length 2 give [1,2,5,6,3,4,7,8]. The block count
        // comes from list1 alone, so list2 must be at least that long.
        for (var i=0;i< list1.Count / length; i++)
        {
            for (var j = i * length;j< length + i * length; j++) {
                result.Add(list1[j]);
            }
            for (var j = i * length; j < length + i * length; j++)
            {
                result.Add(list2[j]);
            }
        }
        return result.ToList();
    }
    //list包含重复数据 返回true
    public static bool ContainSameData(List<int> list)
    {
        bool contain = false;
        for (var i = 0;i < list.Count; i++)
        {
            // A later copy makes LastIndexOf differ from i. In [3,1,3], i = 0 finds index 2 and
            // the method returns true.
            var index = list.LastIndexOf(list[i]);
            if (index !=i)
            {
                contain = true;break;
            }
        }
        return contain;
    }
    //时间格式转换 hh : mm : ss
    public static string IntToTiemrStrLang(int time)
    {
        string str = string.Empty;
        // For 3725 seconds this gives 5 seconds, 62 minutes (2 after hours are taken out) and 1
        // hour, producing "01:02:05". Hours are not wrapped.
        int miao_tmp = time % 60;
        int fen = time / 60;
        int fen_tmp = fen % 60;
        int shi = fen /60;
        str = (shi < 10?"0"+shi:shi+string.Empty)+":"+(fen_tmp < 10 ? "0" + fen_tmp : fen_tmp + string.Empty)+":"+(miao_tmp < 10? "0" + miao_tmp:miao_tmp+string.Empty);
        return str;
    }
    //string数组有值
    public static bool StringArrayHasValue(string[] strs)
    {
        bool hasvalue=false;
        for(var i = 0;i < strs.Length; i++)
        {
            // Null entries also differ from the empty string, so they count as values. An empty
            // array yields false.
            if (strs[i]!=string.Empty)
            {
                hasvalue=true;
                break;
            }
        }
        return hasvalue;
    }
    //mm :ss
    public static string IntToTiemrStr(int time)
    {
        string str = string.Empty;
        int miao_tmp = time % 60;
        int fen = time / 60;
        // Minutes are not wrapped at 60, so 3725 seconds gives "62:05".
        str = (fen < 10 ? "0"+fen: fen + string.Empty) + ":" + (miao_tmp < 10 ? "0" + miao_tmp : miao_tmp + string.Empty);
        return str;
    }
    //文本替换
    public static void StrReplace(ref string msg,string value)
    {
        // Only the first "%s" is replaced. Without one, IndexOf gives -1 and Remove throws
        // ArgumentOutOfRangeException.
        int i = msg.IndexOf("%s");
        msg = msg.Remove(i, 2);
        msg = msg.Insert(i, value);
    }
    //文本替换
    public static string StrReplace(string msg, string value)
    {
        return msg.Replace("%s",value);
    }
    //感谢名单屏蔽字
    public static bool StrCheck(string str)
    {
        bool conresult = true;
        // The list is reloaded and split on '\n' on every call. Each line is stripped by
        // ConvertStr and blank lines are skipped, so containing any remaining word returns false.
        string[] words = AssetManager.Instance.LoadText("ppword").Split('\n');
        foreach (var w in words)
        {
            var   w2   = ConvertStr(w);
            if (w2 != string.Empty && (str.Contains(w2) || (str == w2)))
            {
                conresult = false;
                break;
            }
        }
        return conresult;
    }
    //转换字符串
    public static string ConvertStr(string str)
    {
        string result=string.Empty;
        var charArray = str.ToCharArray();
        // Builds a new string without any char equal to 65279 or '\r', so lines split from CRLF
        // text compare equal to the bare word.
        for (var i = 0; i < charArray.Length; i++) {
            //65279 是一个编码 \r == 13
            if (charArray[i]!=65279 && charArray[i]!=13) {
                result = result + charArray[i];
            }
        }
        return result;
    }
    //多语言
    public static string TransText(string id) {
        return ChartManager.Instance.GetTextByID(id);
    }
}
