/*
 * Splits a number into decimal digits in a ten-slot array, last digit at index length: 123 with
 * length 9 gives slots 7 to 9 holding 1, 2, 3, and zero leaves every slot zero.
 */
using UnityEngine;

public class DigitAlgorythm : MonoBehaviour {

    public static int[] Calculate(uint originalNumber, int length)
    {
        uint workingNumber = originalNumber;
        int position = length;
 
        int[] result = new int[10] ;
 
        for (; workingNumber > 0; workingNumber /= 10)
            result[position--] = (int)workingNumber % 10;
 
        return result;
    }
}
