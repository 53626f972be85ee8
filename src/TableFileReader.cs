using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

/// <summary>
/// Reads tab-separated tables from text assets. The first row names public fields of the row
/// class; every further non-empty row becomes one object. A field of a class type takes one cell
/// whose ','-separated parts fill that class's public fields in declaration order; an empty cell
/// leaves it null.
/// </summary>
public class TableFileReader
{
    private static TableFileReader _instance;

    public static TableFileReader Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TableFileReader();
            }
            return _instance;
        }
    }

    public List<T> LoadToBean<T>(string tableName) where T : new()
    {
        List<T> beans = new List<T>();
        string text = AssetManager.Instance.LoadText(tableName).Replace("\uFEFF", string.Empty).Replace("\r", string.Empty);
        string[] lines = text.Split('\n');
        if (lines.Length == 0 || lines[0].Trim() == string.Empty)
        {
            return beans;
        }

        // Columns that name no public field are skipped.
        string[] titles = lines[0].Split('\t');
        FieldInfo[] columns = new FieldInfo[titles.Length];
        for (int i = 0; i < titles.Length; i++)
        {
            FieldInfo field = typeof(T).GetField(titles[i].Trim(), BindingFlags.Public | BindingFlags.Instance);
            columns[i] = field;
        }

        for (int row = 1; row < lines.Length; row++)
        {
            if (lines[row].Trim() == string.Empty)
            {
                continue;
            }
            string[] cells = lines[row].Split('\t');
            T bean = new T();
            for (int i = 0; i < columns.Length && i < cells.Length; i++)
            {
                if (columns[i] != null)
                {
                    columns[i].SetValue(bean, ConvertCell(cells[i], columns[i].FieldType, tableName, row));
                }
            }
            beans.Add(bean);
        }
        return beans;
    }

    private object ConvertCell(string cell, Type type, string tableName, int row)
    {
        if (type == typeof(string))
        {
            return cell;
        }
        if (IsValueCell(type))
        {
            return ConvertValue(cell, type, tableName, row);
        }

        // A class: "a,b,c" sets its fields one after the other.
        if (cell.Trim() == string.Empty)
        {
            return null;
        }
        object obj = Activator.CreateInstance(type);
        FieldInfo[] fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
        Array.Sort(fields, (a, b) => a.MetadataToken.CompareTo(b.MetadataToken));
        string[] parts = cell.Split(',');
        for (int i = 0; i < fields.Length && i < parts.Length; i++)
        {
            if (fields[i].FieldType == typeof(string))
            {
                fields[i].SetValue(obj, parts[i].Trim());
            }
            else if (IsValueCell(fields[i].FieldType))
            {
                fields[i].SetValue(obj, ConvertValue(parts[i], fields[i].FieldType, tableName, row));
            }
        }
        return obj;
    }

    private static bool IsValueCell(Type type)
    {
        return type.IsPrimitive;
    }

    /// <summary>
    /// Numbers; an empty cell gives 0.
    /// </summary>
    private object ConvertValue(string cell, Type type, string tableName, int row)
    {
        string value = cell.Trim();
        if (value == string.Empty)
        {
            return Activator.CreateInstance(type);
        }
        try
        {
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
        catch (Exception e)
        {
            throw new FormatException("Table " + tableName + ", row " + (row + 1) + ": \"" + value + "\" is not a " + type.Name + ".", e);
        }
    }
}
