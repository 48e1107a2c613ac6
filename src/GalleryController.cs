/*
 * Shows locally stored photos in a paged grid of nine frames, with a full-size viewer for
 * browsing, deleting and capturing the screen to save or share. Start loads every photo named by
 * GalleryUtils into the photos list in a coroutine. Only after loading does it find the UI,
 * compute the page count, bind click handlers and fill the first page. The grid and the viewer
 * share the photos list, the page fields and currentPhotoViewIndex, so a viewer index converts
 * directly to a grid page. A delete in the viewer removes the same index from GalleryUtils storage
 * and from the in-memory list.
 */
using System;
using System.IO;
using System.Collections;
using BrileVel.Entity;
using BrileVel.Service;
using BrileVel.Utility;
using UnityEngine;

public class GalleryController : MonoBehaviour
{
    /// <summary>
    /// Switched on only while GeneratShotImg captures the screen, so the saved image carries it,
    /// then switched off again.
    /// </summary>
    public GameObject waterMark;
    /// <summary>
    /// Hidden during the capture in GeneratShotImg so they stay out of the saved image, then shown
    /// again afterwards.
    /// </summary>
    public GameObject[] prevewObjs;
    /// <summary>
    /// 保存拍摄的作品list
    /// </summary>
    private ArrayList photos;
    /// <summary>
    /// 9个相框组
    /// </summary>
    private UITexture[] photoContainers;
    /// <summary>
    /// 当前相框页索引
    /// </summary>
    private int currentPhotoViewIndex;
    /// <summary>
    /// 页码编号
    /// </summary>
    private UILabel galleryPageNumbers;
    /// <summary>
    /// 上一页按钮
    /// </summary>
    private UIButton galleryPrevBtn;
    /// <summary>
    /// 下一页按钮
    /// </summary>
    private UIButton galleryNextBtn;
    /// <summary>
    /// 相框窗体大图容器
    /// </summary>
    private GameObject galleryContainter;
    /// <summary>
    /// 关闭相框按钮
    /// </summary>
    private GameObject photoViewCloseBtn;
    /// <summary>
    /// 相框窗体
    /// </summary>
    private GameObject photoViewPanel;
    /// <summary>
    /// 大图Gameobject
    /// </summary>
    private GameObject photoViewShot;
    /// <summary>
    /// 删除图片按钮
    /// </summary>
    private GameObject photoViewRemoveBtn;
    /// <summary>
    /// 下一图片按钮
    /// </summary>
    private GameObject photoViewNextBtn;
    /// <summary>
    /// 上一图片按钮
    /// </summary>
    private GameObject photoViewPrevBtn;
    /// <summary>
    /// 大图中页码编号
    /// </summary>
    private GameObject photoViewPageNumber;
    /// <summary>
    /// 大图中分享按钮
    /// </summary>
    private GameObject photoViewShareBtn;
    /// <summary>
    /// 分享窗体
    /// </summary>
    private GameObject photoViewSharePanel;
    /// <summary>
    /// 保存到相册按钮
    /// </summary>
    private GameObject photoViewShareSaveToAlbumBtn;
    /// <summary>
    /// 空白空白texture
    /// </summary>
    private GameObject photoKongBaiTexture;
    /// <summary>
    /// 分享到qq
    /// </summary>
    private GameObject photoViewShareToQQ;
    /// <summary>
    /// 分享到微信
    /// </summary>
    private GameObject photoViewShareToWeiXin;
    /// <summary>
    /// 分享到朋友圈
    /// </summary>
    private GameObject photoViewShareToWeiXinCircle;
    /// <summary>
    /// 分享到新浪微博
    /// </summary>
    private GameObject photoViewShareToSina;
    /// <summary>
    /// 分享到电子邮箱
    /// </summary>
    private GameObject photoViewShareToEmail;
    /// <summary>
    /// 分享到短信息
    /// </summary>
    private GameObject photoViewShareToSMS;
    /// <summary>
    /// 相册里照片数
    /// </summary>
    private int photoCount;
    /// <summary>
    /// 保存图片提示次数
    /// </summary>
    private int shotTipsShowCount;
    #region 页码参数
    /// <summary>
    /// 当前页码
    /// </summary>
    public int pageCurrent = 1;
    /// <summary>
    /// 总页码
    /// </summary>
    private int pageCount = 1;
    /// <summary>
    /// 每页展示照片数
    /// </summary>
    private int pageSize = 9;
    #endregion
    /// <summary>
    /// 照片窗体
    /// </summary>
    private GameObject box_Gallery;
    /// <summary>
    /// 暂无照片的窗体
    /// </summary>
    private GameObject box_NoPhotos;
    /// <summary>
    /// The share path is set here so it is ready before any capture in GeneratShotImg writes the
    /// JPG to it.
    /// </summary>
    private void Awake()
    {
        sharepath = Application.persistentDataPath + "/shareshot.jpg";
    }
    // Use this for initialization
    IEnumerator Start()
    {


		// Both boxes are looked up before the branch because NoPhotos needs them, both here and
		// when the last photo is deleted later.
		box_Gallery = GameObject.Find("Sprite_Box_Gallery");
		box_NoPhotos = GameObject.Find("Sprite_Box_NoPhotos");
        // With at least one stored photo, loading runs as a coroutine behind a loading overlay
        // that GetPhotosFromLocal closes. Otherwise the empty-state box is shown at once.
        if (GalleryUtils.PhotoCount() > 0)
        {
            UILoading.ShowTitle(string.Empty);
            StartCoroutine("GetPhotosFromLocal");
            // Start yields here once before it subscribes to the save event.
            yield return new WaitForSeconds(0);
        }
        else
        {
            NoPhotos();
        }
		// This runs on both branches. OnDestroy removes the same handler, so the class-level event
		// stops calling into this component once it is destroyed.
		ScreenshotManager.ImageFinishedSaving += ImageSaved;
    }
    private void OnDestroy()
    {
        ScreenshotManager.ImageFinishedSaving -= ImageSaved;
    }
    /// <summary>
    /// 暂无照片处理
    /// </summary>
    private void NoPhotos()
    {
        // Hides the grid and reveals the empty box by setting its scale to one rather than by
        // activating it.
        box_Gallery.SetActive(false);
        box_NoPhotos.gameObject.transform.localScale = Vector3.one;
    }
    /// <summary>
    /// 保存图片完成
    /// </summary>
    private void ImageSaved()
    {
        // The message shows for the first save of a run only.
        if (shotTipsShowCount < 1)
        {//保持图片成功，当次启动过程只提示一次。
            MsgBox.ShowMsg(MsgBoxType.onebutton, 1, "信息提示", "您的创意合影已经保存到您的手机相册！您可以到您的相册选择您的创意合影分享到微信或微博！", null, null);
        }
        // The counter keeps rising after the first save, so the check above stays false for the
        // rest of this component's life.
        shotTipsShowCount++;
    }
    #region 页码操作
    /// <summary>
    /// 设置页码
    /// </summary>
    private void SetPageNumbers(int page_current, int page_count)
    {
        // The label is only assigned in FindUI, which runs after loading, so it may still be null.
        if (galleryPageNumbers != null)
        {
            galleryPageNumbers.text = string.Format("{0}/{1}", page_current, page_count);
        }
    }
    /// <summary>
    /// 根据当前页码设置按钮是否可用
    /// </summary>
    private void SetPageBtnState()
    {
        // Prev is enabled only past page one and Next only before the last page. With a single
        // page both are disabled.
        galleryPrevBtn.isEnabled = pageCurrent > 1;
        galleryNextBtn.isEnabled = pageCurrent < pageCount;
    }
    /// <summary>
    /// 依据照片总数计算总页数
    /// </summary>
    private void CalcPageCount()
    {
        // Rounds up. For example, 10 photos with pageSize 9 gives (10+8)/9 = 2 pages, 9 photos
        // gives 1, and 0 photos gives 0.
        pageCount = (photos.Count + pageSize - 1) / pageSize;
        // When deletions shrink the page count, the current page is pulled back to the last page,
        // but never below 1, even when pageCount is 0. For example, page 2 with 9 photos becomes
        // page 1.
        if (pageCurrent > pageCount && pageCurrent > 1)
        {
            pageCurrent = Math.Max(pageCount, 1);
        }
    }
    /// <summary>
    /// 下一页
    /// </summary>
    public void NextPage()
    {
        // Advances only when not already on the last page. Otherwise the same page is redrawn.
        int currentPage = pageCurrent < pageCount ? ++pageCurrent : pageCurrent;
        RefreshGallery(currentPage);
    }
    /// <summary>
    /// 上一页
    /// </summary>
    public void PrevPage()
    {
        // Goes back only when past page one. Otherwise the same page is redrawn.
        int currentPage = pageCurrent > 1 ? --pageCurrent : pageCurrent;
        RefreshGallery(currentPage);
    }
    #endregion
    /// <summary>
    /// 查找所需UI
    /// </summary>
    private void FindUI()
    {
        // Every one of these names must exist, and be active in the scene, when this runs, since
        // the buttons and label are used right away.
        galleryContainter = GameObject.Find("Gallery_PhotoContainers");
        galleryPrevBtn = GameObject.Find("Gallery_PagePrev").GetComponent<UIButton>();
        galleryNextBtn = GameObject.Find("Gallery_PageNext").GetComponent<UIButton>();

        galleryPageNumbers = GameObject.Find("Gallery_PageNumbers").GetComponent<UILabel>();

        photoViewCloseBtn = GameObject.Find("PhotoView_CloseBtn");
        photoViewRemoveBtn = GameObject.Find("PhotoView_RemoveBtn");
        photoViewNextBtn = GameObject.Find("PhotoView_NextBtn");
        photoViewPrevBtn = GameObject.Find("PhotoView_PrevBtn");
        photoViewShareBtn = GameObject.Find("PhotoView_ShareBtn");
        photoViewSharePanel = GameObject.Find("PhotoView_SharePanel");
        photoViewShareSaveToAlbumBtn = GameObject.Find("PhotoView_ShareSaveToAlbumBtn");
        photoViewShareToQQ = GameObject.Find("PhotoView_ShareToQQ");
        photoViewShareToWeiXin = GameObject.Find("PhotoView_ShareToWeiXin");
        photoViewShareToWeiXinCircle = GameObject.Find("PhotoView_ShareToWeiXinCircle");
        photoViewShareToSina = GameObject.Find("PhotoView_ShareToSina");
        photoViewShareToEmail = GameObject.Find("PhotoView_ShareToEmail");
        photoViewShareToSMS = GameObject.Find("PhotoView_ShareToSMS");
        photoViewPageNumber = GameObject.Find("PhotoView_PageNumber");
        photoViewPanel = GameObject.Find("Panel_PhotoViewContainer");
        photoViewShot = GameObject.Find("PhotoView_Shot");
        photoKongBaiTexture = GameObject.Find("KongBai_Texture");

        // GameObject.Find does not return inactive objects, so the viewer panel is found while
        // active and only then deactivated. Its scale is set to one so that showing it later needs
        // only SetActive(true).
        photoViewPanel.SetActive(false);
        photoViewPanel.transform.localScale = Vector3.one;
    }
    /// <summary>
    /// 查到所需UI对象并绑定所需事件
    /// </summary>
    private void RegisterStartEvent()
    {
        // FindUI must come first because the page label it finds shows CalcPageCount's result.
        // CalcPageCount in turn needs photos to be loaded.
        FindUI();
        CalcPageCount();


        SetPageNumbers(pageCurrent, pageCount);

        // Each UITexture under the container becomes a frame, in child order. RefreshGallery fills
        // pageSize of them by position, so at least nine are needed.
        photoContainers = galleryContainter.GetComponentsInChildren<UITexture>();
        foreach (UITexture t in photoContainers)
        {
            UIEventListener.Get(t.gameObject).onClick += PhotoContainerClick;
        }

        UIEventListener.Get(photoViewCloseBtn).onClick += PhotoViewClose;
        UIEventListener.Get(photoViewRemoveBtn).onClick += PhotoViewRemovePhoto;
        UIEventListener.Get(photoViewPrevBtn).onClick += PhotoViewPrev;
        UIEventListener.Get(photoViewNextBtn).onClick += PhotoViewNext;
        UIEventListener.Get(photoViewShareBtn).onClick += PhotoViewSharePhoto;
        UIEventListener.Get(photoViewShareSaveToAlbumBtn).onClick += PhotoViewSaveToPhoneAlbum;
        // All six platform buttons share one handler, and it does not look at which button was
        // pressed.
        UIEventListener.Get(photoViewShareToQQ).onClick += PhotoViewShareToPlatform;
        UIEventListener.Get(photoViewShareToWeiXin).onClick += PhotoViewShareToPlatform;
        UIEventListener.Get(photoViewShareToWeiXinCircle).onClick += PhotoViewShareToPlatform;
        UIEventListener.Get(photoViewShareToSina).onClick += PhotoViewShareToPlatform;
        UIEventListener.Get(photoViewShareToEmail).onClick += PhotoViewShareToPlatform;
        UIEventListener.Get(photoViewShareToSMS).onClick += PhotoViewShareToPlatform;

        RefreshGallery(pageCurrent);
    }
    /// <summary>
    /// A fixed JPG path under persistent data. Each capture overwrites it.
    /// </summary>
    private string sharepath;
    /// <summary>
    /// The latest screen capture, which is handed to ScreenshotManager.SaveTexture when saving to
    /// the album.
    /// </summary>
    Texture2D shareTex;
    /// <summary>
    /// 本地获取照片
    /// </summary>
    /// <returns></returns>
    IEnumerator GetPhotosFromLocal()
    {
        // Photos are added in the order of the name list. A delete later removes the same index
        // from both this list and GalleryUtils.
        photos = new ArrayList();
        string photoNames = GalleryUtils.GetPhotoNames();
        string[] photo_names = photoNames.Split(',');
     
        foreach (string photo_name in photo_names)
        {
            // Blank entries are skipped, such as the empty last item left by a trailing comma in
            // "a,b,".
            if (photo_name.Trim() == string.Empty)
            {
                continue;
            }
		    // Files are read one at a time through a file URL. Yielding on the request waits for
		    // it to finish before its texture is stored.
		    using (WWW wwwRequest = new WWW("file:///" + GalleryUtils.GetPhotoPath(photo_name)))
            {
                yield return wwwRequest;
                photos.Add(wwwRequest.texture);
            }
        }
        yield return new WaitForSeconds(0);
        // UI setup waits until every photo has loaded, so the page count and first page reflect
        // the full list.
        RegisterStartEvent();
        UILoading.Close();
    }
    #region 大图操作
    /// <summary>
    /// 相框点击
    /// </summary>
    /// <param name="button_name">图片Gameobject</param>
    public void PhotoContainerClick(GameObject button_name)
    {
        // The number after "Photo_" in the frame name is its 1-based slot, which is turned into a
        // position in photos. For example, Photo_3 on page 2 gives 9*1+3-1 = 11.
        currentPhotoViewIndex = pageSize * (pageCurrent - 1)
            + TypeParse.StrToInt(button_name.name.Replace("Photo_", string.Empty), 0) - 1;
        // Clicking a blank frame on the last page leaves the viewer closed.
        if (photos != null && currentPhotoViewIndex < photos.Count)
        {
            PhotoViewShow();
        }
        Debug.Log("PhotoContainerClick:" + (currentPhotoViewIndex < photos.Count));
    }
    /// <summary>
    /// 打开图片层
    /// </summary>
    private void PhotoViewShow()
    {
        // Returns without change for an empty list or an out-of-range index.
        if (photos == null || photos.Count <= 0 || currentPhotoViewIndex < 0 || currentPhotoViewIndex >= photos.Count)
        {
            return;
        }
        // photos is an untyped ArrayList, so each entry is cast back to Texture2D.
        photoViewShot.GetComponent<UITexture>().mainTexture = (Texture2D)(photos[currentPhotoViewIndex]);
        PhotoViewPageSetNumber();
        photoViewPanel.SetActive(true);
    }
    /// <summary>
    /// 仅设置图片层页码
    /// </summary>
    private void PhotoViewPageSetNumber()
    {
        if (photoViewPageNumber != null)
        {
            // Shows a 1-based position, so index 0 of 5 photos reads 1/5.
            photoViewPageNumber.GetComponent<UILabel>().text = string.Format("{0}/{1}",
                                    (currentPhotoViewIndex + 1), photos.Count);
        }
    }
    /// <summary>
    /// 下一张图片
    /// </summary>
    /// <param name="button_name">按钮名称</param>
    private void PhotoViewNext(GameObject button_name)
    {
        // Wraps from the last photo to the first. With 3 photos, index 2 goes to 0.
        currentPhotoViewIndex = currentPhotoViewIndex + 1 < photos.Count
                                ? ++currentPhotoViewIndex
                                : 0;
        PhotoViewShow();
    }
    /// <summary>
    /// 上一张图片
    /// </summary>
    /// <param name="button_name">按钮名称</param>
    private void PhotoViewPrev(GameObject button_name)
    {
        // Wraps from the first photo to the last. With 3 photos, index 0 goes to 2.
        currentPhotoViewIndex = currentPhotoViewIndex > 0 ?
                                    --currentPhotoViewIndex :
                                    photos.Count - 1;
        PhotoViewShow();
    }
    /// <summary>
    /// 大图关闭
    /// </summary>
    /// <param name="button_name"></param>
    private void PhotoViewClose(GameObject button_name)
    {
        // The page count is recomputed because deletions in the viewer may have removed pages.
        // Passing 0 redraws the current page.
        CalcPageCount();
        RefreshGallery(0);
        photoViewPanel.SetActive(false);
        // The share panel is hidden by alpha, not deactivated, so closing the viewer also resets
        // it to hidden.
        photoViewSharePanel.GetComponent<UIPanel>().alpha = 0;
    }
    /// <summary>
    /// 大图中点击“删除该照片”
    /// </summary>
    /// <param name="button_name"></param>
    private void PhotoViewRemovePhoto(GameObject button_name)
    {
        // Storage and the in-memory list lose the same index, which keeps them in the same order.
        GalleryUtils.RemovePhotoAtIndex(currentPhotoViewIndex);
        photos.RemoveAt(currentPhotoViewIndex);
        if (photos.Count >= 1)
        {
            // After deleting the last photo the index steps back, so removing index 4 of 5 leaves
            // index 3. Otherwise the next photo moves into the same index.
            currentPhotoViewIndex = currentPhotoViewIndex >= photos.Count ? --currentPhotoViewIndex : currentPhotoViewIndex;
            PhotoViewShow();
        }
        else
        {
            Debug.Log("PhotoViewRemovePhoto:" + photos.Count);
            // With no photos left, the empty box replaces the grid. Closing the viewer then
            // recomputes pageCount as 0 while pageCurrent stays at 1.
            NoPhotos();
            PhotoViewClose(null);
        }
    }
    /// <summary>
    /// 分享按钮点击
    /// </summary>
    /// <param name="button_name"></param>
    private void PhotoViewSharePhoto(GameObject button_name)
    {
        // Flips the share panel between fully shown and hidden through its alpha.
        photoViewSharePanel.GetComponent<UIPanel>().alpha = photoViewSharePanel.GetComponent<UIPanel>().alpha == 1 ? 0 : 1;
    }
    /// <summary>
    /// 点击保存到相册按钮
    /// </summary>
    /// <param name="button_name"></param>
    private void PhotoViewSaveToPhoneAlbum(GameObject button_name)
    {
        // The capture and save run as a coroutine because the capture has to wait for the end of
        // the frame.
        StartCoroutine("PhotoViewSaveToPhoneAlbum_");
    }
    private IEnumerator PhotoViewSaveToPhoneAlbum_()
    {
        // Waits for the capture to finish so shareTex holds the new image before it is saved.
        yield return StartCoroutine("GeneratShotImg");
        StartCoroutine(ScreenshotManager.SaveTexture(shareTex, "ColorMagic", "ColorMagic", true));
    }

    private IEnumerator GeneratShotImg()
    {
        // The watermark is switched on and the preview objects off before waiting, so the frame
        // read below has the watermark but not those objects.
        waterMark.SetActive(true);
        foreach (var item in prevewObjs)
        {
            item.SetActive(false);
        }
        // ReadPixels copies what has been rendered, so it must run after the frame has finished
        // rendering.
        yield return new WaitForEndOfFrame();
        int width = Screen.width;
        int height = Screen.height;
        // The previous capture is released before a new one is made.
        if (shareTex != null) Destroy(shareTex);
        // Captures the whole screen from the bottom-left corner into a texture with no alpha
        // channel and no mipmaps.
        shareTex = new Texture2D(width, height, TextureFormat.RGB24, false);
        shareTex.ReadPixels(new Rect(0, 0, width, height), 0, 0, false);
        shareTex.Apply();
        // The JPG is written to sharepath on each capture, overwriting the previous file.
        File.WriteAllBytes(sharepath, shareTex.EncodeToJPG());
        // Restores the scene as it was before the capture.
        waterMark.SetActive(false); 
        foreach (var item in prevewObjs)
        {
            item.SetActive(true);
        }
    }
    /// <summary>
    /// 分享到平台
    /// </summary>
    /// <param name="button_name"></param>
    private void PhotoViewShareToPlatform(GameObject button_name)
    {
        StartCoroutine("PhotoViewShareToPlatform_");
    }
    private IEnumerator PhotoViewShareToPlatform_()
    {
        // Waits for the screen capture, which also writes the JPG to sharepath.
        yield return StartCoroutine("GeneratShotImg");
    }
    #endregion
    /// <summary>
    /// 刷新照片窗体
    /// </summary>
    /// <param name="page_current">0则本页</param>
    private void RefreshGallery(int page_current)
    {
        Debug.Log("photo count:" + photoCount);
        // A value of 0 or below means the current page. A positive value is drawn as given,
        // without changing pageCurrent.
        page_current = page_current <= 0 ? pageCurrent : page_current;
        int startIndex = pageSize * (page_current - 1);
        int containerIndex = 0;
        Debug.Log(string.Format("RefreshGallery:photocount:{0}", photos.Count));
        // Always fills pageSize frames, and slots past the end of photos get the blank texture.
        // For example, page 2 with 11 photos shows indices 9 and 10, then seven blanks.
        for (int photo_index = startIndex;
                photo_index < startIndex + pageSize;
                photo_index++)
        {
            photoContainers[containerIndex].mainTexture = (photos != null && photo_index < photos.Count)
                                                            ? (Texture2D)photos[photo_index]
                                                            : photoKongBaiTexture.GetComponent<UITexture>().mainTexture;
            containerIndex++;
        }
        SetPageNumbers(page_current, pageCount);
        SetPageBtnState();
    }
    /// <summary>
    /// 删除照片
    /// </summary>
    /// <param name="photo_index"></param>
    private void RemovePhoto(int photo_index)
    {
        // Removes only from the in-memory list, not through GalleryUtils, then redraws with the
        // updated page count.
        photos.RemoveAt(photo_index);
        CalcPageCount();
        RefreshGallery(pageCurrent);
    }
    // Update is called once per frame
    void Update()
    {
        // When the viewer is open, Escape closes it the same way PhotoViewClose does. Otherwise it
        // leaves for the menu. With no photos the panel is never found, so Escape always leaves.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (photoViewPanel != null && photoViewPanel.activeSelf)
            {
                CalcPageCount();
                RefreshGallery(0);
                photoViewPanel.SetActive(false);
                photoViewSharePanel.GetComponent<UIPanel>().alpha = 0;
            }
            else
            {
                // Requires an active object named SenceController that carries a CommonController.
                GameObject.Find("SenceController").GetComponent<CommonController>().GoMenuSence();
            }
        }
    }
}
