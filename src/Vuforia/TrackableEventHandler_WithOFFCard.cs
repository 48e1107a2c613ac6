/*
 * Reacts to Vuforia tracking changes for one image target by switching the scene between on-card
 * and off-card display. When the target is found, it may stop unregistered users after two
 * distinct cards and shows the first-scan tip. It then either animates the follow camera back to
 * 3D or creates and shows this target's model, and it updates the shared state in Current. When
 * tracking is lost, it marks the state off-target and animates to 2D; that branch does not hide
 * children, which OnTrackingLost does when Start calls it.
 */
using UnityEngine;
 
namespace Vuforia
{
    public class TrackableEventHandler_WithOFFCard : MonoBehaviour, ITrackableEventHandler
    {
        private TrackableBehaviour mTrackableBehaviour;

        //image targetID
        public int imageTargetNum;
        public int infoNum = 1;

        //sence controller
        private GameObject senceController;
        private FollowCameraController followCamera;
        private Camera camera;
        private Camera cameraNoAR;

        //first tips tag
        public static bool Tracked = false;

        // whether is need refresh the model
        public bool isRefresh;

        /// <summary>
        /// Set only on the handler that records the first or second card name in Current, letting
        /// that card pass the registration check again later.
        /// </summary>
        private string TipsShowModelOne = string.Empty;
        private string TipsShowModelTwo = string.Empty;

        void Start()
        {
            camera = GameObject.Find("3D_UI/ARCamera/Camera").GetComponent<Camera>();
            cameraNoAR = GameObject.Find("3D_UI/ARCamera/CameraNoAR").GetComponent<Camera>();
            senceController = GameObject.Find("/SenceController");
            followCamera = senceController.GetComponent<FollowCameraController>();

            mTrackableBehaviour = GetComponent<TrackableBehaviour>();
            if (mTrackableBehaviour)
            {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }

            // Begins with models destroyed and children hidden until a card is detected.
            OnTrackingLost();
        }

        void Update()
        {
            // isRefresh is a public one-shot flag that forces the model to be rebuilt as if the
            // card had just been found.
            if (isRefresh)
            {
                BrileVel.Configuration.Current.ImageTargetNum = this.imageTargetNum;
                BrileVel.Configuration.Current.TrackerType = BrileVel.Configuration.TargetTrackerType.AtTarget;
                this.OnTrackingFound();
                isRefresh = false;
            }
        }
        public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
        {

            if (newStatus == TrackableBehaviour.Status.DETECTED || newStatus == TrackableBehaviour.Status.TRACKED  || newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
            {
                // Unregistered users are stopped only when neither name matches: card A found
                // first sets name one and card B second sets name two, so A and B keep passing
                // while a third card C shows the prompt and returns here.
                if (!BrileVel.Service.ArUtils.ScanCardVerify())
                {
                    if (TipsShowModelOne != BrileVel.Configuration.Current.ModelsTipsShowCountName && TipsShowModelTwo != BrileVel.Configuration.Current.ModelsTipsShowCountNameTwo)
                    {
                        // Priority 3 queues this message behind any dialog already open; OK goes
                        // to the login scene and destroys SenceController.
                        MsgBox.ShowMsg(BrileVel.Entity.MsgBoxType.twobutton, 3, "友情提示", "要进行更多卡片扫描，请进行验证，是否现在验证？",

                                    () =>
                                    {
                                        senceController.GetComponent<CommonController>().GoLoginScene();
                                        Destroy(GameObject.Find("SenceController"));
                                    }, null);

                        return;
                    }
                }

                //first tips UI (advice for light)
                if (senceController.GetComponent<MainArUIController>().ShowScanTip)
                {
                    // The scan tip shows once, because ShowScanTip is cleared right after.
                    senceController.GetComponent<MainArUIController>().ShowPanelTips(true, string.Empty);
                    senceController.GetComponent<MainArUIController>().ShowScanTip = false;
                }

                //we support two mode to recognize the anther target
                if (BrileVel.Configuration.Current.ImageTargetNum == this.imageTargetNum && BrileVel.Configuration.Current.OpenOffCardMode)
                {
                    // When the same card is found again with off-card mode on, the existing
                    // display is animated back to 3D rather than rebuilt.
                    followCamera.PlayAnimationTo3D();
                }
                else
                {
                    if (BrileVel.Configuration.Current.ImageTargetNum > -1 && BrileVel.Configuration.Current.ImageTargetNum != this.imageTargetNum)
                    {
                        // A different card was shown before, so its tagged model is destroyed and
                        // the info panel hidden before this card's model is created.
                        if (GameObject.FindGameObjectWithTag("TrackerObject") != null)
                        {
                            GameObject.FindGameObjectWithTag("TrackerObject").GetComponent<DestroyScript>().DestroyGameObject();
                            if (GameObject.Find("Panel_Infos") != null)
                            {
                                GameObject.Find("Panel_Infos").SetActive(false);
                            }
                        }
                    }
                    BrileVel.Configuration.Current.ImageTargetNum = this.imageTargetNum;
                    this.OnTrackingFound();
                }

                Tracked = true;

                BrileVel.Configuration.Current.TrackerType = BrileVel.Configuration.TargetTrackerType.AtTarget;

                // Sets the culling masks for the on-card view; the no-AR camera then renders only
                // layer 31.
                camera.cullingMask = 1335;
                cameraNoAR.cullingMask = 1 << 31;
            }
            else
            {
                BrileVel.Configuration.Current.TrackerType = BrileVel.Configuration.TargetTrackerType.OffTarget;

                // The masks change only for the front camera; with the back camera they keep their
                // on-card values.
                if (BrileVel.Configuration.Current.CameraDirection == CameraDevice.CameraDirection.CAMERA_FRONT)
                {
                    camera.cullingMask = 311;
                    cameraNoAR.cullingMask = 1024;
                }
                followCamera.PlayAnimationTo2D();
            }
        }
        public void OnTrackingFound()
        {
            Tracked = true;

            //get all scripts in children
            InstantiateScript[] instantiateScripts = GetComponentsInChildren<InstantiateScript>();

            //get all renderers in children
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>();

            //get all colliders in children
            Collider[] colliderComponents = GetComponentsInChildren<Collider>();

            // Renderers and colliders were collected before this loop runs, so only components
            // already present under the target are enabled below.
            foreach (InstantiateScript instantiateScript in instantiateScripts)
            {
                instantiateScript.InstantiateGameObject();
            }
            foreach (Renderer component in rendererComponents)
            {
                component.enabled = true;
            }
            foreach (Collider component in colliderComponents)
            {
                component.enabled = true;
            }

            // Model show tips
            BrileVel.Configuration.Current.ModelsTipsShowCount = BrileVel.Configuration.Current.ModelsTipsShowCount + 1;
            // Counts every found event, but only counts 1 and 2 record a card name, so later
            // finds, even of new cards, leave the names unchanged.
            if (BrileVel.Configuration.Current.ModelsTipsShowCount == 1)
            {
                BrileVel.Configuration.Current.ModelsTipsShowCountName = mTrackableBehaviour.TrackableName;
                TipsShowModelOne = BrileVel.Configuration.Current.ModelsTipsShowCountName;
            }

            if (BrileVel.Configuration.Current.ModelsTipsShowCount == 2)
            {
                BrileVel.Configuration.Current.ModelsTipsShowCountNameTwo = mTrackableBehaviour.TrackableName;
                TipsShowModelTwo = BrileVel.Configuration.Current.ModelsTipsShowCountNameTwo;
            }
        }

        public void OnTrackingLost()
        {
            Tracked = false;


            // Unlike OnTrackingFound, this also destroys the instantiated models through each
            // DestroyScript before disabling renderers and colliders.
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>();
            Collider[] colliderComponents = GetComponentsInChildren<Collider>();
            DestroyScript[] destroyScripts = GetComponentsInChildren<DestroyScript>();

            foreach (DestroyScript script in destroyScripts)
            {
                script.DestroyGameObject();
            }
            foreach (Renderer component in rendererComponents)
            {
                component.enabled = false;
            }
            foreach (Collider component in colliderComponents)
            {
                component.enabled = false;
            }
        }
    }
}
