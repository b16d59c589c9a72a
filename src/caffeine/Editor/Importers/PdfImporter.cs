/*
 * Imports .pdf files as a PDFAsset that holds the file's raw bytes, adds it to the import context
 * with a package icon, and makes it the asset's main object.
 */
using Caffeine.Runtime.Assets;
using System.IO;
using UnityEditor;
using UnityEditor.AssetImporters;
using UnityEngine;

namespace Caffeine.Editor.Importers
{
    [ScriptedImporter(1, "pdf")]
    public class PDFImporter : ScriptedImporter
    {
        public override void OnImportAsset(AssetImportContext ctx)
        {
            var subAsset = ScriptableObject.CreateInstance<PDFAsset>();
            subAsset.Bytes = File.ReadAllBytes(ctx.assetPath);

            // LoadAssetAtPath returns null when nothing is found at this path.
            Texture2D icon = AssetDatabase.LoadAssetAtPath<Texture2D>("Packages/com.caffeine/Resources/EditorAssets/Icons/pdf-icon-red.png");

            ctx.AddObjectToAsset("PDF Asset", subAsset, icon);
            ctx.SetMainObject(subAsset);
        }
    }
}
