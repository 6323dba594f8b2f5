using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// The game's telemetry id and version, read once from the text resource "OpacityConstants"; the data's
/// defaults stay when there is none.
/// </summary>
public class OpacityConstants
{
    private static OpacityConstants m_Instance = null;
    public static OpacityConstants Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new OpacityConstants();
            }
            return m_Instance;
        }
    }

    private OpacityConstantsData m_Data = new OpacityConstantsData();

    private OpacityConstants()
    {
        TextAsset asset = Resources.Load("OpacityConstants") as TextAsset;
        if (asset != null)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(OpacityConstantsData));
            m_Data = (OpacityConstantsData)serializer.Deserialize(new StringReader(asset.text));
        }
    }

    public int GetGameID()
    {
        return m_Data.m_GameID;
    }

    public string GetVersionName()
    {
        return m_Data.m_GameVersion;
    }
}
