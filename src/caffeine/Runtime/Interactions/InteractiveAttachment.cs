/*
 * Holds one attachment whose type decides which group of fields the inspector shows: audio, video,
 * image, text, PDF or URL. Editing the type runs AttachmentTypeChanged. If a type was already set,
 * it asks for confirmation with an editor dialog. A "No" puts the old type back. A "Yes" clears
 * the other types' data, sets the presence flag for the new type and records it in _previousType.
 * The Check methods answer from the current type only. The class uses UnityEditor's dialog, so the
 * type-change path relies on the editor.
 */
using System;
using Caffeine.Runtime.Assets;
using Sirenix.OdinInspector;
using Sirenix.OdinInspector.Editor;
using UnityEditor;
using UnityEngine;
using UnityEngine.Video;

namespace Caffeine.Runtime.Interactions
{
	[Serializable]
	public class InteractiveAttachment
	{
		[FoldoutGroup( "Attachment" )]
		[ PreviewField( ObjectFieldAlignment.Left ), SceneObjectsOnly, PropertySpace( 5 ), LabelText( "Model" )]
		[HideIf( "type", Attachment_Type.NONE )]
		public GameObject target;
		/// <summary>
		/// OnValueChanged calls AttachmentTypeChanged after this field is edited in the inspector,
		/// when the new value is already stored.
		/// </summary>
		[FoldoutGroup( "Attachment" )]
		[OnValueChanged( "AttachmentTypeChanged" )]
		public Attachment_Type type;

		//Audio Attachment
		[FoldoutGroup( "Attachment" )]
		[ShowIf( "type", Attachment_Type.AUDIO )]
		public AudioClip audioClip;
		[FoldoutGroup( "Attachment" )]
		[ShowIf( "type", Attachment_Type.AUDIO )]
		[LabelText( "Title" )]
		public string audioTitleText;
		[FoldoutGroup( "Attachment" )]
		[ShowIf( "type", Attachment_Type.AUDIO )]
		[LabelText( "Description" )]
		public string audioDescription;
		[FoldoutGroup( "Attachment" )]
		[ShowIf( "type", Attachment_Type.AUDIO )]
		[Tooltip( "This allows the audio to play the moment that the attachment is opened." )]
		[LabelText("Auto-Play")]
		public bool autoPlayAudio = false;
		[FoldoutGroup( "Attachment" )]
		[ShowIf( "type", Attachment_Type.AUDIO )]
		[Tooltip( "This allows the audio to be looped if checked." )]
		[LabelText( "Loop Audio" )]
		public bool loopAudio = false;

		//Video Attachment
		[FoldoutGroup( "Attachment" )]
		[ShowIf( "type", Attachment_Type.VIDEO )]
		public VideoClip videoClip;
		[FoldoutGroup( "Attachment" )]
		[ShowIf( "type", Attachment_Type.VIDEO )]
		[LabelText( "Title" )]
		public string videoTitleText;
		[FoldoutGroup( "Attachment" )]
		[ShowIf( "type", Attachment_Type.VIDEO )]
		[LabelText( "Description" )]
		public string videoDescription;
		[FoldoutGroup( "Attachment" )]
		[ShowIf( "type", Attachment_Type.VIDEO )]
		[Tooltip( "This allows the video to play the moment that the attachment is opened." )]
		[LabelText("Auto-Play")]
		public bool autoPlayVideo = false;
		[FoldoutGroup( "Attachment" )]
		[ShowIf( "type", Attachment_Type.VIDEO )]
		[Tooltip( "This allows the video to be looped if checked." )]
		[LabelText( "Loop Video" )]
		public bool loopVideo = false;

		//Image Attachment
		[FoldoutGroup( "Attachment" )]
		[ShowIf( "type", Attachment_Type.IMAGE )]
		public Sprite image;
		[FoldoutGroup( "Attachment" )]
		[ShowIf( "type", Attachment_Type.IMAGE )]
		[LabelText( "Title" )]
		public string imageTitleText;
		[FoldoutGroup( "Attachment" )]
		[ShowIf( "type", Attachment_Type.IMAGE )]
		[LabelText( "Description" )]
		public string imageDescription;

		//Text Attachment
		[FoldoutGroup( "Attachment" )]
		[ShowIf( "type", Attachment_Type.TEXT )]
		[LabelText("Title")]
		public string textTitleText;
		[FoldoutGroup( "Attachment" )]
		[ShowIf( "type", Attachment_Type.TEXT )]
		[LabelText( "Description" )]
		public string textString;

		//Document Attachment
		[FoldoutGroup( "Attachment" )]
		[ShowIf( "type", Attachment_Type.PDF )]
		public PDFAsset pdf;
		[FoldoutGroup( "Attachment" )]
		[ShowIf( "type", Attachment_Type.PDF )]
		[LabelText( "Title" )]
		public string pdfTitleText;
		[FoldoutGroup( "Attachment" )]
		[ShowIf( "type", Attachment_Type.PDF )]
		[LabelText( "Description" )]
		public string pdfDescription;

		//Website Attachment
		[FoldoutGroup( "Attachment" )]
		[ShowIf( "type", Attachment_Type.URL )]
		[ValidateInput("IsUrlWellFormed", "Url is not well-formed (eg. https://example.com)")]
		public string url;
		[FoldoutGroup( "Attachment" )]
		[ShowIf( "type", Attachment_Type.URL )]
		[LabelText( "Title" )]
		public string urlTitleText;
		[FoldoutGroup( "Attachment" )]
		[ShowIf( "type", Attachment_Type.URL )]
		[LabelText( "Description" )]
		public string urlDescription;

		//Checks what attachments are present so actions can be pre-determined
		bool videoAtt = false;
		bool audioAtt = false;
		bool imageAtt = false;
		bool textAtt = false;

		//Stores the Attachment Type to easily check for 
		[SerializeField, HideInInspector]
		Attachment_Type _previousType;

		public override string ToString()
		{
			// Returns the target's name, or "Empty" when no target is set.
			return target != null ? target.name : "Empty";
		}

		public void AttachmentTypeChanged()
		{
			Debug.Log("Attachment Change Fired");
			//Clears Attachment if there is a previous type and the type changed
			if ( ClearPreviousAttachment() )
			{
				ResetAttachmentState();
			}
			else
			{
				// When the user declines, only type is restored. Fields and flags keep their
				// earlier values.
				type = _previousType;
				return;
			}
			
			//Chooses what attachment is set to be present
			switch ( type )
			{
				case Attachment_Type.NONE:
					break;
				case Attachment_Type.AUDIO:
					audioAtt = true;
					break;
				case Attachment_Type.VIDEO:
					videoAtt = true;
					break;
				case Attachment_Type.TEXT:
					textAtt = true;
					break;
				case Attachment_Type.IMAGE:
					imageAtt = true;
					break;
				case Attachment_Type.PDF:
					break;
				case Attachment_Type.URL:
					break;
				default:
					// A value outside the enum throws before _previousType is updated.
					throw new ArgumentOutOfRangeException();
			}
			// The type is recorded only after a confirmed change.
			_previousType = type;
		}

		//Resets all attachments
		private void FullAttachmentReset()
		{
			// Clears every type's fields and flags, but leaves target and the three URL fields
			// unchanged.
			videoAtt = false;
			audioAtt = false;
			imageAtt = false;
			textAtt = false;

			image = null;
			imageTitleText = String.Empty;
			imageDescription = String.Empty;

			pdf = null;
			pdfTitleText = String.Empty;
			pdfDescription = String.Empty;

			audioClip = null;
			audioTitleText = String.Empty;
			audioDescription = String.Empty;
			autoPlayAudio = false;
			loopAudio = false;

			videoClip = null;
			videoTitleText = String.Empty;
			videoDescription = String.Empty;
			autoPlayVideo = false;
			loopVideo = false;

			textTitleText = String.Empty;
			textString = String.Empty;
		}

		//Check to make sure users want to remove previous Attachment value
		private bool ClearPreviousAttachment()
		{
			// No dialog is shown when the previous type is NONE. DisplayDialog returns true when
			// "Yes" is clicked.
			if ( _previousType == Attachment_Type.NONE ||
			     EditorUtility.DisplayDialog( "Attachment",
				     "You are about to clear any previously assigned Attachment data. Are you sure?", "Yes", "No" ) )
			{
				return true;
			}

			return false;
		}

		//Clears all previous values if the user says yes.
		private void ResetAttachmentState()
		{
			// Worked trace: switching to AUDIO still meets NONE here, so FullAttachmentReset
			// clears the audio fields as well. Only the URL fields survive that, and the URL case
			// then clears them too. Switching to NONE skips the full reset, and each other case
			// clears its own fields.
			foreach ( var value in Enum.GetValues( typeof( Attachment_Type ) ) )
			{
				if ( (Attachment_Type)value == type ) continue;
				switch ( (Attachment_Type)value )
				{
					case Attachment_Type.NONE:
						FullAttachmentReset();
						break;
					
					case Attachment_Type.IMAGE:
						imageAtt = false;
						image = null;
						imageTitleText = String.Empty;
						imageDescription = String.Empty;
						break;

					case Attachment_Type.PDF:
						pdf = null;
						pdfTitleText = String.Empty;
						pdfDescription = String.Empty;
						break;

					case Attachment_Type.URL:
						url = String.Empty;
						urlTitleText = String.Empty;
						urlDescription = String.Empty;
						break;

					case Attachment_Type.TEXT:
						textAtt = false;
						textTitleText = String.Empty;
						textString = String.Empty;
						break;

					case Attachment_Type.AUDIO:
						audioAtt = false;
						audioClip = null;
						audioTitleText = String.Empty;
						audioDescription = String.Empty;
						autoPlayAudio = false;
						loopAudio = false;
						break;

					case Attachment_Type.VIDEO:
						videoAtt = false;
						videoClip = null;
						videoTitleText = String.Empty;
						videoDescription = String.Empty;
						autoPlayVideo = false;
						loopVideo = false;
						break;
				}
			}
		}

		//Accessor for checking if there is an Audio Attachment
		public bool AudioCheck()
		{
			// These compare type only, not the presence flags.
			return type == Attachment_Type.AUDIO;
		}
		//Accessor for checking if there is a Video Attachment
		public bool VideoCheck()
		{
			return type == Attachment_Type.VIDEO;
		}
		//Accessor for checking if there is an Image Attachment
		public bool ImageCheck()
		{
			return type == Attachment_Type.IMAGE;
		}
		//Accessor for checking if there is a Text Attachment
		public bool TextCheck()
		{
			return type == Attachment_Type.TEXT;
		}

		private bool IsUrlWellFormed( string url )
		{
			// Relative addresses fail, and so do empty or null strings.
			return Uri.IsWellFormedUriString( url, UriKind.Absolute );
		}
	}
}
