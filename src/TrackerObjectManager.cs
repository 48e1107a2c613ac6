/*
 * Lets the user turn, move and scale the model this script sits on, and plays an optional voice
 * clip after a delay. One-finger or mouse drags turn the model left or right: about the world up
 * axis on the card, and about its own y axis off the card. Off the card, UpDownRotate also allows
 * turning about world x. When Current.OpenOffCardMode is on and the model is off the card,
 * two-finger drags pan it. Its angles are recorded one second after it leaves the card, and it
 * turns back to the recorded y angle when tracking returns. Pinch scales the model and three taps
 * flip it.
 */
using System;
using BrileVel.Configuration;
using UnityEngine;

public class TrackerObjectManager : MonoBehaviour {
    public int cameraFollowObjectIndex;
    public AudioSource voiceSource;
    /// <summary>
    /// Delay in seconds before voiceSource plays; used only when Current.AutoVoice is set at Start.
    /// </summary>
    public float voicePlayDelaySecond;
    public AudioSource voiceLearn;
    public bool UpDownRotate;
    public bool AutoRotate;
    private GameObject model;
    //关于上下左右滑动时的模型转动控制以及模型中心点的自动纠正
    //=================================================
    private float lastMouseX = 0.0f;
    //=================================================

    public float rotateSpeed = 100.0f;
    /// <summary>
    /// Set when a touch of a two-finger gesture begins and cleared when one ends; pan moves apply
    /// only while it is set.
    /// </summary>
    private Transform pickedObject;
    /// <summary>
    /// Finger spacing from the previous two-finger frame, used to tell a pan from a pinch.
    /// </summary>
    private float lastTouchDistance;
    /// <summary>
    /// True from a pinch that starts on this object until that pinch ends.
    /// </summary>
    private bool pinching;
    private float lastPinchDistance;
    private float rotation_x;
    private float rotation_y;
    private float rotation_z;
    /// <summary>
    /// Flips when the tracker goes off the card and again when it returns, so recording the angles
    /// and turning back each run once per switch.
    /// </summary>
    private bool tempOffCardMark = true;

    private void Start() {
        if (cameraFollowObjectIndex < 0) {
            cameraFollowObjectIndex = 0;
        }

        if (Current.AutoVoice) {
            Invoke("VoicePlay", voicePlayDelaySecond);
        }
        // model is always this object, so Model and all rotations act on it.
        model = gameObject;
    }

    public GameObject Model {
        get { return model; }
    }

    private void VoicePlay() {
        if (voiceSource != null) {
            voiceSource.Play();
        }
    }

    private void OnGUI() {

    }

    private void Update() {
        #region 关于模型的旋转查看
        // A moving one-finger touch counts on any platform. A held left mouse button counts only
        // when not running on iPhone or Android.
        if (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Moved || Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android && Input.GetMouseButton(0)) {

            //鼠标横竖移动
            float MouseX = Input.GetAxis("Mouse X");
            float MouseY = Input.GetAxis("Mouse Y");

            if (Current.TrackerType == TargetTrackerType.AtTarget) {
                if (Mathf.Abs(MouseX) >= Mathf.Abs(MouseY)) {//模型左右旋转

                    // Frames whose MouseX equals the previous one are skipped, such as repeated
                    // zeros from a pointer held still.
                    if (MouseX != lastMouseX) {
                        if (MouseX < 0) {

                            model.transform.Rotate(Vector3.up * rotateSpeed * Time.deltaTime, Space.World);


                        } else {
                            //往左
                            model.transform.Rotate(-Vector3.up * rotateSpeed * Time.deltaTime, Space.World);

                        }
                    }
                    lastMouseX = MouseX;
                }
            }

            else if (Current.TrackerType == TargetTrackerType.OffTarget) {
                if (Mathf.Abs(MouseX) >= Mathf.Abs(MouseY)) {//模型左右旋转

                    if (MouseX != lastMouseX) {
                        if (MouseX < 0) {

                            // Off the card, the left-right turn is about the model's own y axis at
                            // rotateSpeed degrees per second.
                            model.transform.Rotate(0, rotateSpeed * Time.deltaTime, 0, Space.Self);

                        } else {
                            //往左
                            model.transform.Rotate(0, -rotateSpeed * Time.deltaTime, 0, Space.Self);

                        }
                    }
                    lastMouseX = MouseX;
                }
                else {//模型上下旋转
                    // The up-down turn is about world x, and only with UpDownRotate set.
                    if (UpDownRotate) {
                        if (MouseY > 0) {
                            model.transform.Rotate(rotateSpeed * Time.deltaTime, 0, 0, Space.World);
                        }
                        else {
                            model.transform.Rotate(-rotateSpeed * Time.deltaTime, 0, 0, Space.World);
                        }
                    }
                    }
            }
         
        }
            
        #endregion

        #region 关于模型的自动旋转
        if (AutoRotate) {
            // Adds a steady 11 degrees per second about the model's own y axis, on top of any
            // drag.
            model.transform.Rotate(0f, 11f * Time.deltaTime, 0f, Space.Self);
        }
        #endregion
        #region 关于模型的无识别面交互
        if (Current.OpenOffCardMode) {
            //关于模型无识别面平移
            if (Current.TrackerType == TargetTrackerType.OffTarget) {
                // Pans only when the finger spacing changed by less than 10 pixels since the last
                // frame, so a pinch does not also pan.
                if (Input.touchCount == 2) {
                    Vector2 pos = Input.GetTouch(0).position;
                    Vector2 pos2 = Input.GetTouch(1).position;
                    float touchDistance = Vector2.Distance(pos, pos2);
                    // Each moving finger adds its own delta, so two fingers dragging together move
                    // the model by the sum of their deltas.
                    foreach (var touch in Input.touches) {
                        if (touch.phase == TouchPhase.Began) {
                            pickedObject = model.transform;

                        } else if (touch.phase == TouchPhase.Moved) {
                            if (pickedObject != null) {
                                if ((Math.Abs(Math.Abs(touchDistance) - Math.Abs(lastTouchDistance)) < 10)) {
                                    Vector2 deltaPos = touch.deltaPosition;
                                    float screenY = 0.5F * Screen.height;
                                    // Deltas are measured in half screen heights: a 100 px move on
                                    // a 1000 px tall screen gives 0.2.
                                    float valX = deltaPos.x / screenY;
                                    float valY = deltaPos.y / screenY;
                                    Vector3 vectorToObj = pickedObject.position - Camera.main.transform.position;
                                    float distanceToObj = vectorToObj.magnitude;
                                    float fovRadian = Camera.main.fieldOfView * Mathf.Deg2Rad;
                                    // Half the frustum height at the model's depth; both axes are
                                    // measured in half screen heights, so the model keeps up with
                                    // the finger.
                                    float unitHeight = distanceToObj * Mathf.Tan(fovRadian / 2F);
                                    Vector3 movement = new Vector3(unitHeight * valX, unitHeight * valY, 0);
                                    // The camera-space move is turned into world space so the
                                    // model follows the finger whichever way the camera faces.
                                    Vector3 rotatedMovement = Camera.main.transform.TransformDirection(movement);
                                    pickedObject.position += rotatedMovement;
                                }
                            }
                        } else if (touch.phase == TouchPhase.Ended) {
                            // Lifting either finger drops the pick until a touch begins again.
                            pickedObject = null;
                        }
                    }
                    lastTouchDistance = touchDistance;
                }
            }
            //关于初始化回滚
            if (Current.TrackerType == TargetTrackerType.OffTarget && tempOffCardMark) {
                // Angles are recorded one second after the model goes off the card.
                Invoke("RecordOriginalRotation", 1f);
                tempOffCardMark = false;
            }
            else if (Current.TrackerType == TargetTrackerType.AtTarget && !tempOffCardMark) {//回滚到该模型出现时的rotationY
                // Turns back to the y angle recorded when the model went off the card.
                iTween.RotateTo(this.model, new Vector3(0, this.rotation_y, 0), 0.5f);
                tempOffCardMark = true;

            }
        }
        #endregion
    }

    /// <summary>
    /// Stores the model's local Euler angles. Only y is used for the turn-back; all three are
    /// exposed through the properties below.
    /// </summary>
    private void RecordOriginalRotation() {
        rotation_x = model.transform.localRotation.eulerAngles.x;
        rotation_y = model.transform.localRotation.eulerAngles.y;
        rotation_z = model.transform.localRotation.eulerAngles.z;
    }

    public float Rotation_x {
        get { return rotation_x; }
    }

    public float Rotation_y {
        get { return rotation_y; }
    }

    public float Rotation_z {
        get { return rotation_z; }
    }

    private void OnDrag(DragGesture gesture) {
        if (Current.TrackerType != TargetTrackerType.OffTarget || !Current.OpenOffCardMode) {
            return;
        }
    }
    /// <summary>
    /// Only a pinch that starts on this object counts. Each update grows the scale by deltaTime
    /// times itself when the fingers spread, and shrinks it otherwise; at 60 fps that is about 1.7%
    /// per frame.
    /// </summary>
    private void OnPinch(PinchGesture gesture) {
        if (gesture.Phase == ContinuousGesturePhase.Started) {
            if (gesture.Selection != gameObject) {
                return;
            }
            pinching = true;
        } else if (gesture.Phase == ContinuousGesturePhase.Updated) {
            if (pinching) {
                Vector2 pos = Input.GetTouch(0).position;
                Vector2 pos2 = Input.GetTouch(1).position;
                float touchDistance = Vector2.Distance(pos, pos2);
                // lastPinchDistance carries over between pinches, so the first update compares
                // against the previous pinch's last spacing, or 0 before any pinch.
                if (touchDistance > lastPinchDistance) {
                    model.transform.localScale += model.transform.localScale * Time.deltaTime;
                } else {
                    model.transform.localScale -= model.transform.localScale * Time.deltaTime;
                }
                lastPinchDistance = touchDistance;
            }
        } else {
            if (pinching) {
                pinching = false;
            }
        }
    }
    private void OnDoubleTap(TapGesture gesture) {
        if (gesture.Selection == model) {
            Debug.Log("click learn");
        }
    }
    private void OnTap(TapGesture gesture) {
        if (gesture.Selection == model) {
            Debug.Log("click play animation");
        }
    }
    /// <summary>
    /// Three taps add a half turn about z over two seconds, with no check of what was tapped.
    /// </summary>
    private void OnThreeTap(TapGesture gesture) {
        iTween.RotateAdd(model, new Vector3(0, 0, 180), 2f);
    }

}
