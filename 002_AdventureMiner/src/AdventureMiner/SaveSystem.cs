/*
 * Static wrappers that forward int, float and string reads and writes, key checks and deletes to
 * the Save store of MakeItEasy.VariableSaver, so callers use one entry point instead of the typed
 * Save indexers. The class derives from MonoBehaviour, but every member is static, so no instance
 * is needed to call it.
 */
using MakeItEasy.VariableSaver;
using UnityEngine;

namespace AdventureMiner
{
    public class SaveSystem : MonoBehaviour
    {
        public static int GetInt( string key )
        {
            return Save.Int[ key ];
        }
        
        public static float GetFloat( string key )
        {
            return Save.Float[ key ];
        }
        
        public static string GetString( string key )
        {
            return Save.String[ key ];
        }
        
        /// <summary>
        /// These overloads hand the default value to Save's two-argument indexer alongside the key.
        /// </summary>
        public static int GetInt( string key, int defaultValue )
        {
            return Save.Int[ key, defaultValue ];
        }
        
        public static float GetFloat( string key, float defaultValue )
        {
            return Save.Float[ key, defaultValue ];
        }
        
        public static string GetString( string key, string defaultValue )
        {
            return Save.String[ key, defaultValue ];
        }
        
        public static void SetInt( string key, int value )
        {
            Save.Int[ key ] = value;
        }

        public static void SetFloat( string key, float value )
        {
            Save.Float[ key ] = value;
        }

        public static void SetString( string key, string value )
        {
            Save.String[ key ] = value;
        }

        public static bool HasKey( string key )
        {
            return Save.HasKey( key );
        }

        public static void DeleteKey( string key )
        {
            Save.DeleteKey( key );
        }
    }
}
