/*
 * Static helpers for int arrays and a few object arrays that grow arrays by copying, find values,
 * remove a value, apply one arithmetic step to every element, and build merges and intersections.
 * Add, MassOperation and Intersection return new arrays; Remove and Merge return their input array
 * itself when there is nothing to remove or add. Contains calls IndexOf, and Merge and
 * Intersection call Contains and Add, so those two are quadratic in the array sizes.
 */
using UnityEngine;

public static class ArrayWizard
{
    /// <summary>
    /// Copies every element into an array one slot longer and stores arg last, so each call costs
    /// O(n); a null arr throws on arr.Length.
    /// </summary>
    public static int[] Add(int[] arr, int arg)
    {
        int length = arr.Length;
        int[] newArr = new int[length + 1];

        for (int i = 0; i < length; i++)
        {
            newArr[i] = arr[i];
        }

        newArr[length] = arg;

        return newArr;
    }

    public static RectTransform[] Add(RectTransform[] arr, RectTransform arg)
    {
        int length = arr.Length;
        RectTransform[] newArr = new RectTransform[length + 1];

        for (int i = 0; i < length; i++)
        {
            newArr[i] = arr[i];
        }

        newArr[length] = arg;

        return newArr;
    }

    public static PuzzlePiece[] Add(PuzzlePiece[] arr, PuzzlePiece arg)
    {
        int length = arr.Length;
        PuzzlePiece[] newArr = new PuzzlePiece[length + 1];

        for (int i = 0; i < length; i++)
        {
            newArr[i] = arr[i];
        }

        newArr[length] = arg;

        return newArr;
    }

    public static UIWidget[] Add(UIWidget[] arr, UIWidget arg)
    {
        int length = arr.Length;
        UIWidget[] newArr = new UIWidget[length + 1];

        for (int i = 0; i < length; i++)
        {
            newArr[i] = arr[i];
        }

        newArr[length] = arg;

        return newArr;
    }


    /// <summary>
    /// Drops only the first match: {3,5,3} minus 3 gives {5,3}.
    /// </summary>
    public static int[] Remove(int[] arr, int arg)
    {
        if (arr.Length == 0 || !Contains(arr, arg))
        {
            return arr; // empty or no match found
        }

        int[] result = new int[arr.Length - 1];
        int offset = 0;
        for (int i = 0; i < arr.Length; ++i)
        {
            // Once offset is 1, every later element, including later copies of arg, is copied one
            // slot left.
            if (arr[i] != arg || offset == 1)
            {
                result[i - offset] = arr[i];
            }
            else
            {
                offset = 1;
            }
        }
        return result;
    }

    public static int IndexOf(int[] arr, int arg)
    {
        int index = -1;
        // The index == -1 test ends the loop at the first match, so the lowest index is returned.
        for (int i = 0; i < arr.Length && index == -1; ++i)
        {
            if (arr[i] == arg)
            {
                index = i;
            }
        }
        return index;
    }

    public static bool Contains(int[] arr, int arg)
    {
        return (IndexOf(arr, arg) != -1);
    }

    /// <summary>
    /// Any other operation string, including "-", copies values unchanged; "/" and "%" with operand
    /// 0 throw DivideByZeroException, and "+" and "*" wrap around on overflow in an unchecked
    /// context.
    /// </summary>
    public static int[] MassOperation(int[] arr, string operation, int operand)
    {
        int length = arr.Length;
        int[] result = new int[length];

        for (int i = 0; i < length; ++i)
        {
            switch (operation)
            {
                case "+":
                    result[i] = arr[i] + operand;
                    break;
                case "*":
                    result[i] = arr[i] * operand;
                    break;
                case "/":
                    result[i] = arr[i] / operand;
                    break;
                case "%":
                    result[i] = arr[i] % operand;
                    break;
                default:
                    result[i] = arr[i];
                    break;
            }
        }
        return result;
    }

    /// <summary>
    /// Checks against arr1, not the growing result, so repeats inside arr2 are all appended: {1}
    /// and {2,2} give {1,2,2}.
    /// </summary>
    public static int[] Merge(int[] arr1, int[] arr2)
    {
        int[] result = arr1;
        foreach (var i in arr2)
        {
            if (!Contains(arr1, i))
            {
                result = Add(result, i);
            }
        }
        return result;
    }

    public static bool HasIntersection(int[] arr1, int[] arr2)
    {
        return Intersection(arr1, arr2).Length > 0;
    }

    /// <summary>
    /// Walks the longer array, so its duplicates are kept: {1,1,2} and {1} give {1,1}; an empty
    /// input gives an empty array.
    /// </summary>
    public static int[] Intersection(int[] arr1, int[] arr2)
    {
        int[] result = new int[0];
        if (arr1.Length != 0 && arr2.Length != 0)
        {
            int[] longArr = arr1.Length > arr2.Length ? arr1 : arr2;
            int[] shortArr = arr1.Length > arr2.Length ? arr2 : arr1;
            foreach (var elem in longArr)
            {
                if (Contains(shortArr, elem))
                {
                    result = Add(result, elem);
                }
            }
        }
        return result;
    }

    public static bool IsVariant(int[] arr1, int[] arr2)
    {
        // With equal lengths the walk runs over arr2, so {1,2} and {1,1} give true while {1,1} and
        // {1,2} give false.
        return arr1.Length == arr2.Length && arr1.Length == Intersection(arr1, arr2).Length;
    }
}
