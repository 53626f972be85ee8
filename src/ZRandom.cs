/*
 * Holds one process-wide System.Random. Assigning HashCode, directly or through Set_HashCode or
 * Create_HashCode, replaces it with a generator seeded by that value, so the same seed replays the
 * same Next sequence. Random stays null until a seed is assigned.
 */
using System;
using System.Security.Cryptography;

public class ZRandom
{
    //随机器对象
    protected static Random m_Random;
    //随机器的种子
    protected static int m_HashCode;
    public static Random Random
    {
        get
        {
            return m_Random;
        }

        set
        {
            m_Random = value;
        }
    }

    public static int HashCode
    {
        get
        {
            return m_HashCode;
        }

        set
        {
            m_HashCode = value;
            Random = new Random(m_HashCode);
        }
    }
    /// <summary>
    /// 获得一个种子数
    /// </summary>
    /// <returns></returns>
    public static int Create_HashCode()
    {
        // The Guid hash gives a different seed on each call. The seed is returned so the caller
        // can reuse it.
        int _HashCode = Guid.NewGuid().GetHashCode();
        HashCode = _HashCode;
        return _HashCode;
    }
    /// <summary>
    /// 根据种子数获得Random对象
    /// </summary>
    /// <param name="_Code"></param>
    public static void Set_HashCode(int _Code)
    {
        HashCode = _Code;
    }
    /// <summary>
    /// 设置随机值
    /// </summary>
    /// <param name="_Min"></param>
    /// <param name="_Max"></param>
    /// <returns></returns>
    public static int GetRandom(int _Min, int _Max)
    {
        return Random.Next(_Min, _Max);
    }
}
