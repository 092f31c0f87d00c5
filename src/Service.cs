/*
 * Static helpers with no state of their own: range remapping with optional easing, shuffling and
 * weight-biased ordering, segment projection, string array joining, and lookups of materials,
 * canvases, components and objects, plus enum counting. Cross-calls include the eased remap using
 * the linear one, the weighted order using the shuffle, and the scene-wide finders using the
 * per-root child search.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Service {

    #region Math
    /// <summary>
    /// Maps fval into the destination range with easing. It normalises to 0..1 first, then lets the
    /// GoKit ease run over min_dst to max_dst with duration 1.
    /// </summary>
    public static float Interval_LERP(float fval, float min_src, float max_src, float min_dst, float max_dst, GoEaseType easeType)
    {
        // Normalising first means the ease always receives a 0..1 input already clamped to the
        // source range.
        float retValue = Interval_LERP(fval, min_src, max_src, 0, 1);

        var easeFn = GoTweenUtils.easeFunctionForType(easeType, null);

        retValue = easeFn(retValue, min_dst, max_dst - min_dst, 1);

        return retValue;
    }

    public static float Interval_LERP(float fval, float min_src, float max_src, float min_dst, float max_dst)
    {
        // Inputs outside the source range clamp to the nearest destination end, whichever way the
        // source range runs.
        if(min_src<max_src)
        {
            if (fval <= min_src) return min_dst;
            if (fval >= max_src) return max_dst;
        }
        else
        {
            if (fval >= min_src) return min_dst;
            if (fval <= max_src) return max_dst;
        }

        if (max_dst == min_dst || max_src == min_src) return max_dst;

        // Example: fval 5 mapped from 0..10 to 100..200 gives 150. With a reversed source of
        // 10..0, fval 2 gives (2-10)*100/(0-10)+100 = 180.
        return ((fval - min_src) * (max_dst - min_dst) / (max_src - min_src) + min_dst);
    }
    #endregion

    #region Random
    /// <summary>
    /// Fisher-Yates shuffle in place: n walks down from the end and swaps slot n with a random slot
    /// from 0 to n inclusive, since the integer Range excludes its maximum.
    /// </summary>
    public static void Random_ShuffleList<T>(this IList<T> list)
    {
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = UnityEngine.Random.Range(0, n + 1);
            var value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    /// <summary>
    /// Returns each key once, in a random order biased by weight: keys with more copies are more
    /// likely to appear early.
    /// </summary>
    public static List<T> Random_ShuffleDictionnaryWeight<T>(Dictionary<T, float> dictionnaryWithWeight)
    {
        List<T> listWithValue = new List<T>();
        List<T> listRetValue = new List<T>();

        for( int i = 0; i < dictionnaryWithWeight.Count; ++i)
        {
            T key = dictionnaryWithWeight.Keys.ElementAt(i);
            // A key gets as many copies as there are integers from 0 below its weight. So a weight
            // of 3 gives 3 copies, 2.5 gives 3, and 0 or less gives none, which leaves the key out
            // of the result.
            for (int weight = 0; weight < dictionnaryWithWeight.Values.ElementAt(i); ++weight)
            {
                listWithValue.Add(key);
            }
        }

        Service.Random_ShuffleList(listWithValue);

        for( int i = 0; i < listWithValue.Count; ++i)
        {
            // Keeping only the first occurrence turns the shuffled copies into an order: with
            // {a:3, b:1}, b comes first with a chance of 1/4.
            if (!listRetValue.Contains(listWithValue[i]))
                listRetValue.Add(listWithValue[i]);
        }

        return listRetValue;
    }
    #endregion

    #region Matrix
    public static Quaternion Matrix_QuaternionFromMatrix(Matrix4x4 m)
    {
        return Quaternion.LookRotation(m.GetColumn(2), m.GetColumn(1));
    }
    #endregion

    #region Project vertex on vector

    public static Vector3 Vector3_ProjectVertexOnVector(Vector3 pointToProject, Vector3 vector,
                                                        Vector3 pointBeginOnVector, Vector3 pointEndOnVector)

    {
        Vector3 vecPointToProjectAndBeginVector = pointToProject - pointBeginOnVector;

        // fd is a distance along vector only when vector has unit length.
        float fd = Vector3.Dot(vector, vecPointToProjectAndBeginVector);

        float vecDistance = (pointEndOnVector - pointBeginOnVector).magnitude;

        // Clamping to 0..segment length keeps the result between the segment ends. With begin
        // (0,0,0), end (10,0,0) and vector (1,0,0), the point (4,3,0) maps to (4,0,0) and (-2,1,0)
        // maps to the begin point.
        fd = Mathf.Max(0, fd);
        fd = Mathf.Min(vecDistance, fd);

        Vector3 ret = pointBeginOnVector + fd * vector;

        return ret;
    }
    #endregion

    #region GameObject
    /// <summary>
    /// Joins two string arrays, leaving out the last entry of the second: current [A,B] plus
    /// [X,Y,Z] gives [A,B,X,Y]. A null or empty second array returns a copy of the first, and both
    /// null gives an empty array.
    /// </summary>
    public static string[] Enum_AddArrayEnumValue(string[] arrayCurEnumValue, string[] arrayEnumValueToAdd)
    {
        int iLentgCurrentEnumValue = 0;
        if (arrayCurEnumValue != null)
            iLentgCurrentEnumValue = arrayCurEnumValue.Length;

        int iLengthEnumValueToAdd = 0;
        if (arrayEnumValueToAdd!=null && arrayEnumValueToAdd.Length > 0)
            iLengthEnumValueToAdd = arrayEnumValueToAdd.Length - 1;

        // -1 To remove default
        string[] newEnumValue = new string[iLentgCurrentEnumValue + iLengthEnumValueToAdd];

       
        int index = 0;
        // Add curEnumValue
        if (arrayCurEnumValue != null)
        {
            Array.Copy(arrayCurEnumValue, 0, newEnumValue, index, arrayCurEnumValue.Length);
            index += arrayCurEnumValue.Length;
        }

        // Add arrayEnumValueToAdd
        if (arrayEnumValueToAdd != null && arrayEnumValueToAdd.Length > 0)
        {
            Array.Copy(arrayEnumValueToAdd, 0, newEnumValue, index, arrayEnumValueToAdd.Length - 1);
            index += arrayEnumValueToAdd.Length - 1;
        }

        return newEnumValue;
    }
    #endregion

    #region Renderer
    public static Material Renderer_FindMaterialInstanceInRenderer(string nameMaterial, Renderer renderer)
    {
        Renderer curRenderer = renderer;

        if (curRenderer)
        {
            // Reading materials gives the renderer's own instances, whose names carry the "
            // (Instance)" suffix that Unity appends. The first match is returned, or null if none
            // matches.
            for (int i = 0; i < curRenderer.materials.Length; ++i)
            {
                string nameMaterialInstance = nameMaterial + " (Instance)";

                if (curRenderer.materials[i].name == nameMaterialInstance)
                    return curRenderer.materials[i];
            }
        }

        return null;
    }
    #endregion


    #region UI
    public static Canvas UI_GetRootCanvas(Transform transform)
    {
        Canvas curCanvas = null;

        //Step 1: get the top most transform
        Transform curTransform = transform;

        // GetComponentInParent includes the transform itself, so the loop climbs one parent at a
        // time until it finds a root canvas or no canvas at all, and returns null in the latter
        // case.
        while (curTransform)
        {
            curCanvas = curTransform.GetComponentInParent<Canvas>();

            if (curCanvas && !curCanvas.isRootCanvas)
            {
                curTransform = curTransform.parent;
            }
            else
            {
                break;
            }
        }

        return curCanvas;
    }
    #endregion

    #region Bhv

    public static T Bhv_GetWithId<T>(GameObject gameObject, int idBhv) where T : Bhv
    {
        if (typeof(Bhv).IsAssignableFrom(typeof(T)))
        {
            Component[] arrayComponents = gameObject.GetComponents(typeof(T));

            Bhv searchedComponent = null;
            // Search with ID
            for (int i = 0; i < arrayComponents.Length; ++i)
            {
                if (((Bhv)arrayComponents[i]).idBhv == idBhv)
                    searchedComponent = (Bhv)arrayComponents[i];
            }

            if (searchedComponent != null)
                return (T)searchedComponent;
        }

        return null;
    }
    #endregion

    #region GameObject

    /// <summary>
    /// Searches each root object of the scene, inactive children included, for objects named
    /// objectName that carry a T component.
    /// </summary>
    public static GameObject[] GameObject_FindObjectsWithName<T>(string objectName, Scene scene) where T : UnityEngine.Component
    {
        List<GameObject> retList = new List<GameObject>();

        GameObject[] arrayRootGameObject = scene.GetRootGameObjects();

        for (int i = 0; i < arrayRootGameObject.Length; ++i)
        {
            retList.AddRange(GameObject_FindChildrensOfObjectWithName < T > (objectName, arrayRootGameObject[i]));
        }

        return retList.ToArray();
    }

    public static GameObject GameObject_FindObjectWithName<T>(string objectName, Scene scene) where T : UnityEngine.Component
    {
        GameObject[] arrayObjectsWithName = GameObject_FindObjectsWithName<T>(objectName, scene);
        if (arrayObjectsWithName.Length > 0)
            return arrayObjectsWithName[0];

        return null;
    }

    public static GameObject[] GameObject_FindChildrensOfObjectWithName<T>(string objectName, GameObject father) where T : UnityEngine.Component
    {
        List<GameObject> retList = new List<GameObject>();

        T[] arrayChildrens = father.GetComponentsInChildren<T>(true);
        for (int i = 0; i < arrayChildrens.Length; ++i)
        {
            if (arrayChildrens[i].gameObject.name == objectName && !retList.Contains(arrayChildrens[i].gameObject))
            {
                retList.Add(arrayChildrens[i].gameObject);
            }
        }
        return retList.ToArray();
    }

    public static GameObject GameObject_FindChildrenOfObjectWithName<T>(string objectName, GameObject father) where T : UnityEngine.Component
    {
        T[] arrayChildrens = father.GetComponentsInChildren<T>(true);
        for (int i = 0; i < arrayChildrens.Length; ++i)
        {
            if (arrayChildrens[i].gameObject.name == objectName)
            {
                return arrayChildrens[i].gameObject;
            }
        }
        return null;
    }

    #endregion

    #region Enum

    public static int Enum_GetLength<T>()
    {
        return Service.Enum_GetLength<T>(true);
    }

    /// <summary>
    /// Distinct counts values, so aliased members collapse: for {A=0, B=1, C=1} it returns 2, while
    /// counting names gives 3.
    /// </summary>
    public static int Enum_GetLength<T>(bool distinct)
    {
        if (distinct)
        {
            var values = (T[])Enum.GetValues(typeof(T));
            return values.Distinct().Count();
        }
        return Enum.GetNames(typeof(T)).Length;
    }
    #endregion
}
