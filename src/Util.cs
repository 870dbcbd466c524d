/*
 * Static helpers grouped by topic: reparenting with a reset of the local transform, recursive
 * layer assignment, points spaced evenly on a circle in the XZ plane, comma-joined strings and
 * truncation, list appending, and reflection-based field copying. The overloads that take a
 * GameObject or a Component all pass on to the Transform versions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Util
{
    #region 继承函数
    public static void SetParent01(GameObject child, GameObject root)
    {
        SetParent01(child.transform, root.transform);
    }
    public static void SetParent01(GameObject child, Component root)
    {
        SetParent01(child.transform, root.transform);
    }
    public static void SetParent01(Component child, GameObject root)
    {
        SetParent01(child.transform, root.transform);
    }
    public static void SetParent01(Component child, Component root)
    {
        SetParent01(child.transform, root.transform);
    }
    public static void SetParent01(Transform child, Transform root)
    {
        // One-argument SetParent keeps the world pose, so the local scale may change to keep the
        // world scale. Only rotation and position are reset afterwards.
        child.SetParent(root);
        child.localRotation = Quaternion.identity;
        child.localPosition = Vector3.zero;
    }

    public static void SetParent001(GameObject child, GameObject root)
    {
        SetParent001(child.transform, root.transform);
    }
    public static void SetParent001(Component child, GameObject root)
    {
        SetParent001(child.transform, root.transform);
    }
    public static void SetParent001(GameObject child, Component root)
    {
        SetParent001(child.transform, root.transform);
    }
    public static void SetParent001(Component child, Component root)
    {
        SetParent001(child.transform, root.transform);
    }
    public static void SetParent001(Transform child, Transform root)
    {
        child.SetParent(root);
        child.localRotation = Quaternion.identity;
        child.localPosition = Vector3.zero;
        // Unlike SetParent01, this also forces the local scale to one, so the child takes on the
        // parent's scale.
        child.localScale = Vector3.one;
    }
    #endregion

    #region Layer

    public static void SetLayerAllChild(GameObject go, int layer)
    { SetLayerAllChild(go.transform, layer); }
    public static void SetLayerAllChild(Component cpm, int layer)
    { SetLayerAllChild(cpm.transform, layer); }
    public static void SetLayerAllChild(Transform tsf, int layer)
    {
        // Depth-first and includes the root. Inactive children are included too, because GetChild
        // lists every child.
        tsf.gameObject.layer = layer;
        for (int i = 0; i < tsf.childCount; i++)
        {
            var child = tsf.GetChild(i);
            SetLayerAllChild(child, layer);
        }
    }

    #endregion

    #region 数学辅助函数
    public static class Math
    {
        /// <summary>
        /// 以x,z平面进行迭代
        /// </summary>
        /// <param name="num">数量</param>
        /// <param name="radious">半径</param>
        /// <param name="onCircle">迭代1.索引,2.坐标,3.角度</param>
        public static void CircleXZ(int num, float radious, Action<int, Vector3, Vector3> onCircle)
        {
            // A num of 0 or less runs no iterations.
            float per = 2 * Mathf.PI / num;
            for (int i = 0; i < num; i++)
            {
                float r = i * per;
                float x = Mathf.Cos(r) * radious;
                float z = Mathf.Sin(r) * radious;
                // The rotation turns the object's local +x axis to point away from the centre.
                // Example: num 4 and radius 2 give (2,0,0), (0,0,2), (-2,0,0) and (0,0,-2), with y
                // rotations 0, -90, -180 and -270, up to float rounding.
                onCircle(i, new Vector3(x, 0, z), new Vector3(0, -r * Mathf.Rad2Deg, 0));
            }
        }
        /// <summary>
        /// 以x,z平面进行迭代
        /// </summary>
        /// <param name="num">数量</param>
        /// <param name="radious">半径</param>
        /// <param name="onCircle">迭代1.索引,2.坐标</param>
        public static void CircleXZ(int num, float radious, Action<int, Vector3> onCircle)
        {
            float per = 2 * Mathf.PI / num;
            for (int i = 0; i < num; i++)
            {
                float r = i * per;
                float x = Mathf.Cos(r) * radious;
                float z = Mathf.Sin(r) * radious;
                onCircle(i, new Vector3(x, 0, z));
            }
        }
    }
    #endregion

    #region 形象逻辑辅助函数
    public static class String
    {
        /// <summary>
        /// Joins with a bare comma and no spaces. An empty sequence gives an empty string.
        /// </summary>
        public static string ToString(IEnumerable<string> list)
        { return string.Join(",", list); }
        public static string ToString<T>(IEnumerable<T> list, Func<T, string> conver)
        { return string.Join(",", list.Select(conver)); }
        public static string ToString<T>(List<T> list, Converter<T, string> conver)
        { return string.Join(",", list.ConvertAll(conver)); }
        public static string ToString<T>(T[] array, Converter<T, string> conver)
        { return string.Join(",", System.Array.ConvertAll(array, conver)); }
        /// <summary>
        /// Returns the first count characters, or s unchanged when it is already short enough.
        /// </summary>
        public static string Cutter(string s, int count)
        {
            if (s.Length <= count)
                return s;
            return s.Substring(0, count);
        }
    }

    public static class Array
    {
        public static void Add<T>(List<T> list, List<T> list2)
        {
            for (int i = 0; i < list2.Count; i++)
            {
                list.Add(list2[i]);
            }
        }
        //把json数据转成list数据
        public static void Add<T>(List<T> list, Dictionary<string, T> dict)
        {
            // Appends the values in the dictionary's enumeration order; the keys are dropped.
            foreach (var kv in dict)
            {
                list.Add(kv.Value);
            }
        }
    }
    #endregion
    public static void Copy(object from, object to)
    {
        // Reads every public field of the runtime type of `from` from `from` and writes it into
        // `to`, which must be of that type or a subtype.
        var type = from.GetType();
        var fields = type.GetFields();
        foreach (FieldInfo item in fields)
        {
            item.SetValue(to, item.GetValue(from));
        }
    }
}
