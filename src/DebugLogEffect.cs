/*
 * Writes debugMessage to the Unity console each time it is triggered. The message can be changed
 * per instance in the inspector.
 */
using UnityEngine;
using System.Xml.Serialization;

public class DebugLogEffect:Effect  {
        public override string Type(){
            return "DebugLog";
        }
        
        public string debugMessage = "IT HAPPENED! IT WORKS! (DebugLogEffect triggered)";
        public override void happen(){
            Debug.Log(debugMessage);
        }
    }
