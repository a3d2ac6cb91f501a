/*
 * Table entry mapping a rotator step to up to two connection directions. GetConnection returns the
 * first entry whose step matches, or null when none does.
 */
using UnityEngine;
using System;

[Serializable()]
public class RotatorToConnection
{
    public int RotatorStepValue;
    
    public PipePieceConnection.Connection_t Connection;
    
    public PipePieceConnection.Connection_t Connect2IfNeeded;
    
    public RotatorToConnection()
    {
    }
    
    public static RotatorToConnection GetConnection(int RotatorStepValue, RotatorToConnection[] list)
    {
        foreach (var rtc in list)
        {
            if (RotatorStepValue == rtc.RotatorStepValue)
            {
                return rtc;
            }
        }
        
        return null;
    }      
}
