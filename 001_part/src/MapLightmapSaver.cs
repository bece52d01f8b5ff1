/*
 * Copies each marked renderer's lightmap index and scale-offset into an XML-serializable list, and
 * applies such a list back onto marked renderers. SaveLightmapData fills lightmapData from the
 * LightmapMarker objects found in the scene. LoadLigtmapData reads the list from a Resources
 * TextAsset chosen by quality and matches renderers to entries by marker name.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;
using System.Xml.Serialization;

public class MapLightmapSaver : MonoBehaviour
{

    /// <summary>
    /// Selects which stored asset LoadLigtmapData reads, through the quality's name in the resource
    /// path.
    /// </summary>
    public enum LightmapQuality { Low, High }
    public LightmapQuality lightmapQuality = LightmapQuality.Low;
    public LighmapSerialize lightmapData = new LighmapSerialize();

    [XmlRootAttribute("MapLightmapSaver")]
    public class LighmapSerialize
    {
        [XmlElement]
        public List<RendererInfo> listForSerialize;

        public LighmapSerialize()
        {
            listForSerialize = new List<RendererInfo>();
        }
    }

    [Serializable]
    public class RendererInfo
    {
        [XmlElement]
        public string markerName;
        [XmlElement]
        public int lightmapIndex;
        /// <summary>
        /// Reads and writes through the four float fields, so the stored values live in x, y, z and
        /// w.
        /// </summary>
        [XmlElement]
        public Vector4 lightmapOffsetScale
        {
            get { return new Vector4(x, y, z, w); }
            set
            {
                x = value.x;
                y = value.y;
                z = value.z;
                w = value.w;
            }
        }
        [XmlElement]
        public float x, y, z, w;
    }

    public void SaveLightmapData()
    {
        // FindObjectsOfType returns only active objects, so markers on inactive objects are not
        // recorded.
        LightmapMarker[] lightmarkers = GameObject.FindObjectsOfType<LightmapMarker>();

        // Clearing first keeps repeated saves from piling up duplicate entries.
        lightmapData.listForSerialize.Clear();
        for (int i = 0; i < lightmarkers.Length; i++)
        {
            // The marker's object must carry a Renderer, or reading lightmapIndex below throws.
            Renderer markerRenderer = lightmarkers[i].GetComponent<Renderer>();
            RendererInfo rendererInfo = new RendererInfo();
            rendererInfo.markerName = lightmarkers[i].lighmapMarker;
            rendererInfo.lightmapIndex = markerRenderer.lightmapIndex;
            rendererInfo.lightmapOffsetScale = markerRenderer.lightmapScaleOffset;

            lightmapData.listForSerialize.Add(rendererInfo);
        }
    }

    public static void LoadLigtmapData(GameObject targetObject, LightmapQuality loadQuality)
    {
        XmlSerializer Serializer = new XmlSerializer(typeof(LighmapSerialize));
        // Low reads "PluginParams/MapLighmapData_Low"; if the asset is missing, the cast gives
        // null and reading bytes throws.
        Stream FileStream = new MemoryStream((Resources.Load("PluginParams/MapLighmapData_" + loadQuality.ToString(), typeof(TextAsset)) as TextAsset).bytes);
        StreamReader reader = new StreamReader(FileStream);
        LighmapSerialize deserializedLightmapData = (LighmapSerialize)Serializer.Deserialize(reader);
        FileStream.Dispose();

        // Passing true includes inactive children, unlike the scene search used when saving.
        LightmapMarker[] lightmarkers = targetObject.GetComponentsInChildren<LightmapMarker>(true);
        for (int mInd = 0; mInd < lightmarkers.Length; mInd++)
        {
            for (int mdInd = 0; mdInd < deserializedLightmapData.listForSerialize.Count; mdInd++)
            {
                // The first entry with a matching name wins; markers with no matching entry keep
                // their current lightmap settings.
                if (lightmarkers[mInd].lighmapMarker == deserializedLightmapData.listForSerialize[mdInd].markerName)
                {
                    Renderer targetRenderer = lightmarkers[mInd].GetComponent<Renderer>();
                    targetRenderer.lightmapIndex = deserializedLightmapData.listForSerialize[mdInd].lightmapIndex;
                    targetRenderer.lightmapScaleOffset = deserializedLightmapData.listForSerialize[mdInd].lightmapOffsetScale;
                    break;
                }
            }
        }

    }




}
