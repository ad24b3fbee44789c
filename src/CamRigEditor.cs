/*
 * Draws a custom inspector for MAD_CamRig that reads and writes the rig's fields directly, with
 * five collapsible sections whose open or closed state is kept in the rig's own showRollout_
 * fields. The Tools and Positions-List sections call the rig's SaveToPositionList, LoadPosition
 * and ReorderList, or edit SavedPositions directly. After each such list change the editor marks
 * the rig and active scene dirty and saves every open scene straight away. Any other edited
 * control sets GUI.changed, and the closing step then calls the rig's OnValidate so the scene
 * camera follows the new values.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEditor;
using Random = UnityEngine.Random;
using UnityEditor.SceneManagement;

[CustomEditor(typeof(MAD_CamRig))]
public class CamRigEditor : Editor
{
    MAD_CamRig camera;

    int ClickThroughIndex = 0;
    /// <summary>
    /// Row index for the positions loop; it is a field rather than a local, but the loop resets it
    /// to 0 on every pass.
    /// </summary>
    int i = 0;

    public void Awake()
    {
        // Caches the inspected component once; every section below reads and writes through this
        // reference.
        camera = target as MAD_CamRig;
    }

    /// <summary>
    /// Opens a full-screen GUI area containing an empty horizontal box, so no controls are drawn in
    /// the scene view yet.
    /// </summary>
    private void OnSceneGUI()
    {
        Handles.BeginGUI();

        Rect btnRect = new Rect(0, 0, Screen.width, Screen.height);
        GUILayout.BeginArea(btnRect);

        GUILayout.BeginHorizontal("box");

        GUILayout.EndHorizontal();
        GUILayout.EndArea();

        Handles.EndGUI();
    }

    public override void OnInspectorGUI()
    {

        // The four styles are rebuilt on every inspector repaint.
        GUIStyle BoldText = new GUIStyle()
        {
            normal = new GUIStyleState()
            {
                textColor = Color.white
            },
            padding = new RectOffset(10, 10, 10, 10),
            fontSize = 14,
            fontStyle = FontStyle.Bold
        };


        GUIStyle NormalText = new GUIStyle()
        {
            normal = new GUIStyleState()
            {
                textColor = Color.white
            },
            padding = new RectOffset(5, 5, 5, 5),
            fontSize = 12
        };

        GUIStyle StatusText = new GUIStyle()
        {
            normal = new GUIStyleState()
            {
                textColor = Color.white
            },
            padding = new RectOffset(5, 5, 5, 5),
            fontSize = 12
        };

        GUIStyle DebugText = new GUIStyle()
        {
            normal = new GUIStyleState()
            {
                textColor = Color.red
            },
            padding = new RectOffset(5, 5, 5, 5),
            fontSize = 12
        };

        #region rollout tools
        EditorGUILayout.BeginVertical(GUI.skin.box);

        // The foldout state is stored as a public field on the rig, so it is serialized with the
        // component and stays open or closed between selections.
        camera.showRollout_Tools = EditorGUILayout.Foldout(camera.showRollout_Tools, "Tools", BoldText);
        if (camera.showRollout_Tools)
        {

            EditorGUILayout.BeginVertical("helpbox");
            if (GUILayout.Button(new GUIContent("Save current Position to List", "stores the Position of the Camrig")))
            {
                //save the position to the list here
                camera.SaveToPositionList("New Position");

                //set the scene to dirty and save the scene - so you don't hav to do it yourself
                EditorUtility.SetDirty(camera);
                EditorSceneManager.MarkSceneDirty(EditorSceneManager.GetActiveScene());
                // Save each open scene to disk immediately, so the new list entry persists without
                // a manual save.
                EditorSceneManager.SaveOpenScenes();
            }

            EditorGUILayout.EndVertical();
        }


        EditorGUILayout.EndVertical();
        #endregion

        #region rollout Display Options
        EditorGUILayout.BeginVertical(GUI.skin.box);


        camera.showRollout_DisplayOptions = EditorGUILayout.Foldout(camera.showRollout_DisplayOptions, "Display Options", BoldText);
        if (camera.showRollout_DisplayOptions)
        {
            // The section has no controls, only this notice.
            EditorGUILayout.HelpBox("Section not in use yet", MessageType.Warning);
        }

        EditorGUILayout.EndVertical();
        #endregion

        #region rollout Control Options
        EditorGUILayout.BeginVertical(GUI.skin.box);


        camera.showRollout_ControlOptions = EditorGUILayout.Foldout(camera.showRollout_ControlOptions, "Control Options", BoldText);
        if (camera.showRollout_ControlOptions)
        {
            camera.MouseSpeed = EditorGUILayout.Slider(new GUIContent("Mouse Speed", "How fast the camera reacts to mouse inputs"), camera.MouseSpeed, 0f, 20f);
            camera.ZoomSpeed = EditorGUILayout.Slider(new GUIContent("Zoom/Scroll Speed", "How fast the camera reacts while you zoom - independent from your mouse (handy for aiming games)"), camera.ZoomSpeed, 0f, 20f);
            camera.PinchMultiplier = EditorGUILayout.Slider(new GUIContent("Pinch Multiplier", "Sensibility for zooming/pinching with 2 fingers"), camera.PinchMultiplier, 0f, 20f);
            // Only a hint: values above 1 show the warning but are still applied.
            if (camera.PinchMultiplier > 1f)
            {
                EditorGUILayout.HelpBox("I wouldnt go above 1 - this cam can get really uncomfortable! Feel free to do so tho :)", MessageType.Warning);
            }
        }
        EditorGUILayout.EndVertical();
        #endregion

        #region rollout limits Override
        EditorGUILayout.BeginVertical(GUI.skin.box);

        camera.showRollout_DefaultLimits = EditorGUILayout.Foldout(camera.showRollout_DefaultLimits, "Limits", BoldText);
        if (camera.showRollout_DefaultLimits)
        {
            EditorGUILayout.BeginVertical("helpbox");
            GUILayout.Label("System Limits", BoldText);

            camera.HighestPoint = EditorGUILayout.Slider("Highest CamPoint", camera.HighestPoint, -60f, 90f);
            camera.LowestPoint = EditorGUILayout.Slider("Lowest CamPoint", camera.LowestPoint, -60f, 90f);
            camera.minDistance = EditorGUILayout.Slider("Closest CamPoint", camera.minDistance, 0.001f, 20);
            // The lower bound is the current closest distance, so the furthest slider cannot go
            // below it; with minDistance 5 it runs from 5 to 50.
            camera.maxDistance = EditorGUILayout.Slider("Furthest CamPoint", camera.maxDistance, camera.minDistance, 50);
            EditorGUILayout.EndVertical();

            // With OverrideHeight on, OnValidate uses LowestPoint and HighestPoint, otherwise the
            // _Default values; loading a saved position replaces this flag with that position's
            // own setting.
            camera.OverrideHeight = EditorGUILayout.ToggleLeft("Override Height for all views", camera.OverrideHeight);
            EditorGUILayout.HelpBox("Any Camera Position will have the same limits and defaults if you check this box (will use the system values of this camera rig instead)", MessageType.Info);
            camera.OverrideDistance = EditorGUILayout.ToggleLeft("Override Distance for all views", camera.OverrideDistance);
            EditorGUILayout.HelpBox("Any Camera Position will have the same limits and defaults if you check this box (will use the system-limits of this camera rig instead)", MessageType.Info);

        }
        EditorGUILayout.EndVertical();
        #endregion

        #region rollout PosList
        EditorGUILayout.BeginVertical(GUI.skin.box);

        camera.showRollout_PosList = EditorGUILayout.Foldout(camera.showRollout_PosList, "Positions-List", BoldText);

        if (camera.showRollout_PosList)
        {
            EditorGUILayout.BeginVertical("helpbox");

            // Guards against a null list, in which case the section shows only its empty help box.
            if (camera.SavedPositions != null)
            {
                // Count is reread each iteration, so the Move Up and Move Down checks below always
                // see the current length.
                for (i = 0; i < camera.SavedPositions.Count; i++)
                {
                    EditorGUILayout.BeginHorizontal("box");
                    // Each row's foldout is labelled with the position's name and its state is
                    // stored on the CamPos entry.
                    camera.SavedPositions[i].FoldOut = EditorGUILayout.Foldout(camera.SavedPositions[i].FoldOut, camera.SavedPositions[i].name, NormalText);
                    if (GUILayout.Button(new GUIContent("Go To", "Move the CamRig there")))
                    {
                        // Passing true as ForceSkip makes LoadPosition set position, angles,
                        // distance and field of view at once instead of starting a smoothed
                        // flight.
                        camera.LoadPosition(camera.SavedPositions[i], true);
                    }

                    if (GUILayout.Button(new GUIContent("Edit", "Overrite this Position with the Current one")))
                    {
                        if (camera.SavedPositions[i] != null)
                        {
                            // Replaces entry i with a fresh CamPos built from the rig's current
                            // transform and values, keeping the old name.
                            camera.SaveToPositionList(i, camera.SavedPositions[i].name);
                            //set the scene to dirty and save the scene - so you don't hav to do it yourself
                            EditorUtility.SetDirty(camera);
                            EditorSceneManager.MarkSceneDirty(EditorSceneManager.GetActiveScene());
                            EditorSceneManager.SaveOpenScenes();
                        }
                        else
                        {
                            Debug.Log("Found no Camera Position to overwrite");
                        }
                    }

                    // Deletion happens at once, with no confirmation and no Undo record.
                    if (GUILayout.Button(new GUIContent("Remove", "Remove this Position from the list (Can not be undone)")))
                    {
                        if (camera.SavedPositions[i] != null)
                        {

                            camera.SavedPositions.RemoveAt(i);
                            //set the scene to dirty and save the scene - so you don't hav to do it yourself
                            EditorUtility.SetDirty(camera);
                            EditorSceneManager.MarkSceneDirty(EditorSceneManager.GetActiveScene());
                            EditorSceneManager.SaveOpenScenes();
                            // The list has shrunk, so this row ends here and the list is drawn again next pass.
                            EditorGUILayout.EndHorizontal();
                            break;
                        }
                        else
                        {
                            Debug.Log("Found no Camera Position to overwrite");
                        }

                    }

                    // Move Up is shown only when the row has a row above it, and Move Down only
                    // when it has one below; with three entries, row 0 gets Move Down only, row 2
                    // Move Up only, and row 1 both.
                    if (i > 0)
                    {
                        if (GUILayout.Button(new GUIContent("Move Up", "Move this Position up by one step")))
                        {
                            // ReorderList swaps the two entries, so this row and the one above
                            // trade places.
                            camera.ReorderList(i, i - 1);
                            //set the scene to dirty and save the scene - so you don't hav to do it yourself
                            EditorUtility.SetDirty(camera);
                            EditorSceneManager.MarkSceneDirty(EditorSceneManager.GetActiveScene());
                            EditorSceneManager.SaveOpenScenes();
                        }
                    }
                    if (i < camera.SavedPositions.Count - 1)
                    {
                        if (GUILayout.Button(new GUIContent("Move Down", "Move this Position down by one step")))
                        {
                            camera.ReorderList(i, i + 1);
                            //set the scene to dirty and save the scene - so you don't hav to do it yourself
                            EditorUtility.SetDirty(camera);
                            EditorSceneManager.MarkSceneDirty(EditorSceneManager.GetActiveScene());
                            EditorSceneManager.SaveOpenScenes();
                        }
                    }

                    EditorGUILayout.EndHorizontal();

                    // The detail block is drawn below the row, after its horizontal layout has
                    // been closed.
                    if (camera.SavedPositions[i].FoldOut)
                    {
                        EditorGUILayout.BeginVertical(GUI.skin.box);
                        GUILayout.Label("Limits (Not Asigned if System Limits are overriden)", BoldText);
                        camera.SavedPositions[i].OverrideHeight = EditorGUILayout.ToggleLeft("Override Height", camera.SavedPositions[i].OverrideHeight);

                        if (camera.SavedPositions[i].OverrideHeight)
                        {
                            GUILayout.Label("Height Limits", NormalText);
                            // Both height sliders span -60 to 90 degrees, the same range as the
                            // system limits.
                            camera.SavedPositions[i].Limit_high = EditorGUILayout.Slider("Upper Height Limit", camera.SavedPositions[i].Limit_high, -60f, 90f);
                            camera.SavedPositions[i].Limit_low = EditorGUILayout.Slider("Lower Height Limit", camera.SavedPositions[i].Limit_low, -60f, 90f);
                            EditorGUILayout.HelpBox("Intended for use on guis and to limit the angle under/above a given height (ie. behignd clouds)", MessageType.Info);
                        }
                        else
                        {
                            EditorGUILayout.HelpBox("If you won't enable Override Limits, which will enable you to control the limits of this camera individually, the limits of the System-Settings will be in use", MessageType.Info);
                        }

                        camera.SavedPositions[i].OverrideDistance = EditorGUILayout.ToggleLeft("Override Distance", camera.SavedPositions[i].OverrideDistance);

                        if (camera.SavedPositions[i].OverrideDistance)
                        {

                            GUILayout.Label("Distance Limits", NormalText);
                            // Distance limits use the same 0.001 to 20 and up to 50 scales as the
                            // system sliders, but the far limit starts at 1.
                            camera.SavedPositions[i].Limit_close = EditorGUILayout.Slider("Closest Distance", camera.SavedPositions[i].Limit_close, 0.001f, 20);
                            camera.SavedPositions[i].Limit_far = EditorGUILayout.Slider("Furthest Distance", camera.SavedPositions[i].Limit_far, 1f, 50);

                            EditorGUILayout.HelpBox("Inended for use on guis and to limit the closest/furthest as needed - can be used to zoom in on things in flight. Custom Dampening might be usefull for apps cutscenes like this", MessageType.Info);

                        }
                        else
                        {
                            EditorGUILayout.HelpBox("If you won't enable Override Limits, which will enable you to control the limits of this camera individually, the limits of the System-Settings will be in use", MessageType.Info);
                        }

                        EditorGUILayout.EndVertical();

                        GUILayout.Label("Defaults", BoldText);
                        camera.SavedPositions[i].MainTargetPos = EditorGUILayout.Vector3Field("Target", camera.SavedPositions[i].MainTargetPos);
                        camera.SavedPositions[i].LeftRightAngle = EditorGUILayout.Slider("Left/Right", camera.SavedPositions[i].LeftRightAngle, -180f, 180f);
                        // These ratios are Lerp factors between the lower and upper limits; with
                        // limits -60 and 90, an Up/Down of 0.5 loads as a pitch of 15 degrees.
                        camera.SavedPositions[i].UpDownRatio = EditorGUILayout.Slider("Up/Down", camera.SavedPositions[i].UpDownRatio, 0f, 1f);
                        camera.SavedPositions[i].NearFarRatio = EditorGUILayout.Slider("Near/Far", camera.SavedPositions[i].NearFarRatio, 0f, 1f);
                        // The 0 to 160 range matches the Range attribute on the rig's FoVTarget.
                        camera.SavedPositions[i].FoV = EditorGUILayout.Slider("Field of View", camera.SavedPositions[i].FoV, 0f, 160f);
                        camera.SavedPositions[i].ChaseRotate = EditorGUILayout.ToggleLeft(new GUIContent("ChaseRotation Enabled", "if enabled, the camera will look at its target"), camera.SavedPositions[i].ChaseRotate);


                    }
                }
            }

            EditorGUILayout.EndVertical();
        }
        EditorGUILayout.EndVertical();
        #endregion

        // GUI.changed is set when any control in this pass was edited; OnValidate then copies the
        // target angle, ratios, distance, field of view and position straight onto the transform
        // and camera, and the scene is only marked dirty here, not saved.
        if (GUI.changed)
        {
            camera.OnValidate();
            EditorUtility.SetDirty(camera);
            EditorSceneManager.MarkSceneDirty(EditorSceneManager.GetActiveScene());
        }

    }
}
