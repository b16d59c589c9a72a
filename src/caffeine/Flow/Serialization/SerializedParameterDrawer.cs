/*
 * Draws an Inspector row for SerializedParameter and its subclasses by reading the _Type enum and
 * showing the matching control over one storage slot: _Int for bools and ints, _String, _Long, and
 * _X to _W for floats, vectors, quaternions and colors. OnGUI switches on the type inside a forced
 * wide mode and hands the rect and label to one helper. Scalar and color helpers wrap their
 * control in BeginProperty/EndProperty and a change check, writing the slot only after an edit.
 */
using UnityEditor;
using UnityEngine;

namespace Caffeine.Flow.Serialization
{
    [CustomPropertyDrawer( typeof( SerializedParameter ), true )]
    public class SerializedParameterDrawer : PropertyDrawer
    {
        public override void OnGUI( Rect area, SerializedProperty argumentProperty, GUIContent label )
        {
            // wideMode is a global editor setting; forcing it keeps vector fields on the label's
            // line, and the saved value is put back at the end so later fields keep their own
            // layout.
            bool m_WideModeSav = EditorGUIUtility.wideMode;
            EditorGUIUtility.wideMode = true;

            // The switch casts enumValueIndex, the member's position in the enum, straight to
            // SerializedType, so it matches only while member values follow declaration order.
            SerializedProperty typeProperty = argumentProperty.FindPropertyRelative( "_Type" );

            // Draw an appropriate editor depending on the param type
            switch( (SerializedType)typeProperty.enumValueIndex )
            {
                case SerializedType.None:
                    DoErrorMessageGUI( area, argumentProperty, label, "Error: argument type not set" );
                    break;
                case SerializedType.Bool:
                    DoBoolGUI( area, argumentProperty, label );
                    break;
                case SerializedType.String:
                    DoStringGUI( area, argumentProperty, label );
                    break;
                case SerializedType.Int:
                    DoIntGUI( area, argumentProperty, label );
                    break;
                case SerializedType.Float:
                    DoFloatGUI( area, argumentProperty, label );
                    break;
                case SerializedType.Vector2:
                    DoVector2GUI( area, argumentProperty, label );
                    break;
                case SerializedType.Vector3:
                    DoVector3GUI( area, argumentProperty, label );
                    break;
                case SerializedType.Vector4:
                    DoVector4GUI( area, argumentProperty, label );
                    break;
                // Quaternions are edited as their four stored components, x, y, z and w, through
                // the Vector4 control.
                case SerializedType.Quaternion:
                    DoVector4GUI( area, argumentProperty, label );
                    break;
                case SerializedType.Color:
                    DoColorGUI( area, argumentProperty, label );
                    break;
                case SerializedType.Long:
                    DoLongGUI( area, argumentProperty, label );
                    break;
                default:
                    // Concatenation prints the member name, or the bare number when the index has
                    // no named member.
                    DoErrorMessageGUI( area, argumentProperty, label, "Error: unexpected argument type " + (SerializedType)typeProperty.enumValueIndex );
                    break;
            }

            EditorGUIUtility.wideMode = m_WideModeSav;
        }

        /// <summary>
        /// Draws the label in the normal prefix column and the message in red over the rest of the
        /// row; GUI.color is restored afterwards so later controls are not tinted.
        /// </summary>
        private static void DoErrorMessageGUI( Rect area, SerializedProperty argumentProperty, GUIContent label, string message )
        {
            label = EditorGUI.BeginProperty( area, label, argumentProperty );
            EditorGUI.PrefixLabel( area, label );
            // Moves the left edge past the label column: with labelWidth 150, a row starting at x
            // 0 shows the message from x 150.
            area.xMin += EditorGUIUtility.labelWidth;
            Color originalCol = GUI.color;
            GUI.color = Color.red;
            GUI.Label( area, message, EditorStyles.whiteLabel );
            GUI.color = originalCol;
            EditorGUI.EndProperty();
        }

        /// <summary>
        /// Booleans live in _Int: any non-zero value shows as checked, and an edit writes back
        /// exactly 1 or 0, so a stored 5 becomes 1 after toggling off and on.
        /// </summary>
        private static void DoBoolGUI( Rect area, SerializedProperty argumentProperty, GUIContent label )
        {
            SerializedProperty prop = argumentProperty.FindPropertyRelative( "_Int" );

            label = EditorGUI.BeginProperty( area, label, prop );

            // Drawing alone never writes the property; only a user edit assigns the new value, and
            // BeginProperty/EndProperty give the field prefab-override styling and the property
            // context menu.
            EditorGUI.BeginChangeCheck();
            var value = EditorGUI.Toggle( area, label, prop.intValue != 0 );
            if( EditorGUI.EndChangeCheck() )
            {
                prop.intValue = value ? 1 : 0;
            }

            EditorGUI.EndProperty();
        }

        private static void DoStringGUI( Rect area, SerializedProperty argumentProperty, GUIContent label )
        {
            SerializedProperty prop = argumentProperty.FindPropertyRelative( "_String" );

            label = EditorGUI.BeginProperty( area, label, prop );

            EditorGUI.BeginChangeCheck();
            var value = EditorGUI.TextField( area, label, prop.stringValue );
            if( EditorGUI.EndChangeCheck() )
            {
                prop.stringValue = value;
            }

            EditorGUI.EndProperty();
        }

        /// <summary>
        /// Ints share _Int with booleans, so switching _Type between Int and Bool keeps the number,
        /// read as true whenever it is non-zero.
        /// </summary>
        private static void DoIntGUI( Rect area, SerializedProperty argumentProperty, GUIContent label )
        {
            SerializedProperty prop = argumentProperty.FindPropertyRelative( "_Int" );

            label = EditorGUI.BeginProperty( area, label, prop );

            EditorGUI.BeginChangeCheck();
            var value = EditorGUI.IntField( area, label, prop.intValue );
            if( EditorGUI.EndChangeCheck() )
            {
                prop.intValue = value;
            }

            EditorGUI.EndProperty();
        }

        /// <summary>
        /// Floats use _X, the first of the four float slots that vectors and colors also use.
        /// </summary>
        private static void DoFloatGUI( Rect area, SerializedProperty argumentProperty, GUIContent label )
        {
            SerializedProperty prop = argumentProperty.FindPropertyRelative( "_X" );

            label = EditorGUI.BeginProperty( area, label, prop );

            EditorGUI.BeginChangeCheck();
            var value = EditorGUI.FloatField( area, label, prop.floatValue );
            if( EditorGUI.EndChangeCheck() )
            {
                prop.floatValue = value;
            }

            EditorGUI.EndProperty();
        }

        /// <summary>
        /// Sub-label arrays are built on first use and then reused by every later draw instead of
        /// being allocated each time.
        /// </summary>
        private static GUIContent[] _Vector2Labels;
        private static GUIContent[] _Vector3Labels;
        private static GUIContent[] _Vector4Labels;

        /// <summary>
        /// MultiPropertyField walks forward from _X through the following serialized properties,
        /// one per sub-label, so X and Y come from _X and the field after it; BeginProperty covers
        /// the whole parameter here.
        /// </summary>
        private static void DoVector2GUI( Rect area, SerializedProperty argumentProperty, GUIContent label )
        {
            if( _Vector2Labels == null )
            {
                _Vector2Labels = new GUIContent[] { new GUIContent( "X" ), new GUIContent( "Y" ) };
            }

            SerializedProperty prop = argumentProperty.FindPropertyRelative( "_X" );

            label = EditorGUI.BeginProperty( area, label, argumentProperty );

            EditorGUI.MultiPropertyField( area, _Vector2Labels, prop, label );

            EditorGUI.EndProperty();
        }

        /// <summary>
        /// Same pattern with three sub-labels, so _X and the two properties serialized after it are
        /// drawn.
        /// </summary>
        private static void DoVector3GUI( Rect area, SerializedProperty argumentProperty, GUIContent label )
        {
            if( _Vector3Labels == null )
            {
                _Vector3Labels = new GUIContent[] { new GUIContent( "X" ), new GUIContent( "Y" ), new GUIContent( "Z" ) };
            }

            SerializedProperty prop = argumentProperty.FindPropertyRelative( "_X" );

            label = EditorGUI.BeginProperty( area, label, argumentProperty );

            EditorGUI.MultiPropertyField( area, _Vector3Labels, prop, label );

            EditorGUI.EndProperty();
        }

        /// <summary>
        /// Four sub-labels cover _X and the three following properties; both Vector4 and Quaternion
        /// parameters are drawn here.
        /// </summary>
        private static void DoVector4GUI( Rect area, SerializedProperty argumentProperty, GUIContent label )
        {
            if( _Vector4Labels == null )
            {
                _Vector4Labels = new GUIContent[] { new GUIContent( "X" ), new GUIContent( "Y" ), new GUIContent( "Z" ), new GUIContent( "W" ) };
            }

            SerializedProperty prop = argumentProperty.FindPropertyRelative( "_X" );

            label = EditorGUI.BeginProperty( area, label, argumentProperty );

            EditorGUI.MultiPropertyField( area, _Vector4Labels, prop, label );

            EditorGUI.EndProperty();
        }

        private static void DoQuaternionGUI( Rect area, SerializedProperty argumentProperty, GUIContent label )
        {
            EditorGUI.BeginChangeCheck();
            DoVector3GUI( area, argumentProperty, label );
            if( EditorGUI.EndChangeCheck() )
            {
                // constrain values
                SerializedProperty prop = argumentProperty.FindPropertyRelative("_X");
                SerializedProperty prop2 = argumentProperty.FindPropertyRelative("_Y");
                SerializedProperty prop3 = argumentProperty.FindPropertyRelative("_Z");
                prop.floatValue %= 360.0f;
                prop2.floatValue %= 360.0f;
                prop3.floatValue %= 360.0f;
            }
        }

        /// <summary>
        /// Colors are packed as r, g, b, a into _X, _Y, _Z and _W; the picker is fed those four
        /// floats and, after an edit, all four are written back. BeginProperty gets only _X, so
        /// override highlighting follows that one channel.
        /// </summary>
        private static void DoColorGUI( Rect area, SerializedProperty argumentProperty, GUIContent label )
        {
            SerializedProperty prop = argumentProperty.FindPropertyRelative( "_X" );
            SerializedProperty prop2 = argumentProperty.FindPropertyRelative( "_Y" );
            SerializedProperty prop3 = argumentProperty.FindPropertyRelative( "_Z" );
            SerializedProperty prop4 = argumentProperty.FindPropertyRelative( "_W" );

            label = EditorGUI.BeginProperty( area, label, prop );

            EditorGUI.BeginChangeCheck();
            Color value = EditorGUI.ColorField( area, label, new Color( prop.floatValue, prop2.floatValue, prop3.floatValue, prop4.floatValue ) );
            if( EditorGUI.EndChangeCheck() )
            {
                prop.floatValue = value.r;
                prop2.floatValue = value.g;
                prop3.floatValue = value.b;
                prop4.floatValue = value.a;
            }

            EditorGUI.EndProperty();
        }

        /// <summary>
        /// Longs keep their own _Long slot, so their values are not limited to the int range that
        /// _Int holds.
        /// </summary>
        private static void DoLongGUI( Rect area, SerializedProperty argumentProperty, GUIContent label )
        {
            SerializedProperty prop = argumentProperty.FindPropertyRelative( "_Long" );

            label = EditorGUI.BeginProperty( area, label, prop );

            EditorGUI.BeginChangeCheck();
            var value = EditorGUI.LongField( area, label, prop.longValue );
            if( EditorGUI.EndChangeCheck() )
            {
                prop.longValue = value;
            }

            EditorGUI.EndProperty();
        }
    }
}
