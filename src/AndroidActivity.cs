/*
 * Invokes the static Java method testLog on an Android activity class.
 */
using UnityEngine;



public class AndroidActivity
{


  
    
    public static void TestLog()
    {
        AndroidJavaClass lorvozaClass = new AndroidJavaClass("com.aninogames.VelrivexActivity");
        lorvozaClass.CallStatic("testLog");
    }
}
