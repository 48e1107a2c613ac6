/*
 * Saves a number of test photos before opening the gallery scene, then pages, views, deletes,
 * shares and saves photos through clicks. Each test checks page labels, button states, textures,
 * files and the scenes that result. Photo i is saved as a texture 4 + i pixels wide, so the width
 * of a shown texture tells which saved photo it is.
 */
using System.IO;
using BrileVel.Configuration;
using BrileVel.Service;
using UnityEngine;
using Xunit;

// Job 15: the gallery.
public class GalleryTests
{
    static App Gallery(int photos)
    {
        var app = new App(online: false);
        // Widths run from 4 to 3 + photos, one per photo, in the order they were saved.
        for (int i = 0; i < photos; i++) GalleryUtils.SavePhoto(new Texture2D(4 + i, 4).EncodeToPNG());
        app.Open("7.Gallery");
        app.Do("wait 0.5");
        return app;
    }

    static UIButton Button(string name) { return App.Get<UIButton>(name); }

    [Fact]
    public void GalleryPagesThumbnailsViewsDeletesAndSharesPhotos()
    {
        using (var app = Gallery(10))
        {
            // Ten photos make two pages; on the first page only the next button is enabled.
            Assert.Equal("1/2", app.Text("Gallery_PageNumbers"));
            Assert.False(Button("Gallery_PagePrev").isEnabled);
            Assert.True(Button("Gallery_PageNext").isEnabled);
            app.Do("click Gallery_PageNext");
            Assert.Equal("2/2", app.Text("Gallery_PageNumbers"));
            Assert.True(Button("Gallery_PagePrev").isEnabled);
            Assert.False(Button("Gallery_PageNext").isEnabled);
            // On page two, Photo_1 shows the 13-wide texture (the last saved, i = 9) and Photo_2
            // the 4-wide one (the first saved).
            Assert.Equal(13, App.Get<UITexture>("Photo_1").mainTexture.width);
            Assert.Equal(4, App.Get<UITexture>("Photo_2").mainTexture.width);
            app.Do("click Photo_1");
            // Photo_1 on page two opens the viewer at 10 of 10, and the next button wraps around
            // to 1 (width 4).
            Assert.Equal("10/10", app.Text("PhotoView_PageNumber"));
            app.Do("click PhotoView_NextBtn");
            Assert.Equal("1/10", app.Text("PhotoView_PageNumber"));
            Assert.Equal(4, App.Get<UITexture>("PhotoView_Shot").mainTexture.width);
            app.Do("click PhotoView_PrevBtn", "click PhotoView_PrevBtn");
            Assert.Equal("9/10", app.Text("PhotoView_PageNumber"));
            // At 9 of 10 the viewer shows index 8, so this is the file removed next.
            string file = GalleryUtils.GetPhotoPath(GalleryUtils.PhotoAtIndex(8));
            app.Do("click PhotoView_RemoveBtn");
            Assert.False(File.Exists(file));
            Assert.Equal(9, GalleryUtils.PhotoCount());
            // After a removal the viewer stays at the same position, now 9 of 9, showing the
            // former 10th photo (width 13).
            Assert.Equal("9/9", app.Text("PhotoView_PageNumber"));
            Assert.Equal(13, App.Get<UITexture>("PhotoView_Shot").mainTexture.width);
            app.Do("click PhotoView_RemoveBtn");
            Assert.Equal("8/8", app.Text("PhotoView_PageNumber"));
            app.Do("click PhotoView_ShareBtn");
            // The share button toggles the share panel between alpha 1 and 0.
            Assert.Equal(1f, App.Get<UIPanel>("PhotoView_SharePanel").alpha);
            app.Do("click PhotoView_ShareBtn");
            Assert.Equal(0f, App.Get<UIPanel>("PhotoView_SharePanel").alpha);
            app.Do("click PhotoView_ShareSaveToAlbumBtn", "wait 0.1");
            // Saving to the album writes one file to album/ColorMagic and writes shareshot.jpg,
            // then removes the watermark, brings back the controls and opens a box.
            Assert.Single(Directory.GetFiles(Path.Combine(app.Data, "album", "ColorMagic")));
            Assert.True(File.Exists(Path.Combine(app.Data, "shareshot.jpg")));
            Assert.Null(App.Find("WaterMark"));
            Assert.NotNull(App.Find("PhotoView_Controls"));
            Assert.Equal("信息提示", app.Box.Title.text);
            // The box shows only on the first save.
            app.Do("click ButtonOK", "wait 0.5", "click PhotoView_ShareSaveToAlbumBtn", "wait 0.1");
            Assert.Null(app.Box);
            // The first back closes the viewer, leaving one page of 8; the second back returns to
            // the menu.
            app.Do("back");
            Assert.Null(App.Find("Panel_PhotoViewContainer"));
            Assert.Equal("1/1", app.Text("Gallery_PageNumbers"));
            app.Do("back");
            Assert.Equal("2.MenuSence", app.Scene);
            app.NoErrors();
        }
    }

    [Fact]
    public void WithoutPhotosTheNoPhotosBoxShows()
    {
        using (var app = Gallery(0))
        {
            Assert.Null(App.Find("Sprite_Box_Gallery"));
            // With no photos, only the no-photos box shows, at full scale.
            Assert.Equal(Vector3.one, App.Find("Sprite_Box_NoPhotos").transform.localScale);
        }
    }

    [Fact]
    public void DeletingTheLastPhotoFromPageTwoClosesTheViewer()
    {
        using (var app = Gallery(10))
        {
            app.Do("click Gallery_PageNext", "click Photo_1");
            // Ten removals starting from the last photo delete every photo, so the viewer must
            // close once none is left.
            for (int i = 0; i < 10; i++) app.Do("click PhotoView_RemoveBtn");
            Assert.Equal(0, GalleryUtils.PhotoCount());
            Assert.Null(App.Find("Panel_PhotoViewContainer"));
            Assert.Null(App.Find("Sprite_Box_Gallery"));
            Assert.Equal(Vector3.one, App.Find("Sprite_Box_NoPhotos").transform.localScale);
            // With no photos, the current page goes back to 1.
            Assert.Equal(1, App.Get<GalleryController>("SenceController").pageCurrent);
            app.NoErrors();
        }
    }
}
