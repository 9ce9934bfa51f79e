/*
 * Tests of the KYC panel that the startkycwizard message shows. StartWizard launches the app,
 * opens the panel and returns the page, the web view and the panel. The tests then drive the
 * camera, take-picture, upload and cancel controls against the fake camera and the phone's file
 * picker. Uploads finish off the calling thread, so AssertUploaded waits until the clicked button
 * is enabled again before reading the last script.
 */
using System.Text.RegularExpressions;
using Camera.MAUI;

namespace MauiCSharpInteropWebView.Tests;

public class KycTests
{
    static (WebPage Page, HybridWebView.HybridWebView Web, Grid Panel) StartWizard(Action<Phone>? setUp = null)
    {
        var page = Launched.Start(setUp).Page();
        page.WebView().SendMessage("startkycwizard", "");
        return (page, page.WebView(), page.FindByName<Grid>("slBottom"));
    }

    /// <summary>
    /// Clicks the button and waits until it is enabled again. It then expects the last script to
    /// upload a generated name, photo-&lt;digits&gt;.jpg, with the image bytes as Base64.
    /// </summary>
    static async Task AssertUploaded(byte[] image, HybridWebView.HybridWebView web, Button button)
    {
        button.SendClicked();
        await Launched.Until(() => button.IsEnabled);
        Assert.Matches(
        "^WebApp.uploadUserDocuments\\('other','photo-\\d+\\.jpg','" + Regex.Escape(Convert.ToBase64String(image)) + "'\\)$", web.Scripts.Last());
    }

    [Fact]
    public void CamerasLoadedRestartsTheFirstCamera()
    {
        var camera = StartWizard().Page.FindByName<CameraView>("cameraView");
        var first = new CameraInfo();

        camera.LoadCameras(first, new CameraInfo());

        // Loading two cameras leaves the first one running.
        Assert.Same(first, camera.Running);
    }

    [Fact]
    public async Task TakePictureUploadsWhatTheCameraSees()
    {
        var (page, web, panel) = StartWizard();
        // The fake camera returns these bytes as its frame. They must reach the upload script
        // unchanged as Base64.
        byte[] frame = [0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 3];
        page.FindByName<CameraView>("cameraView").LoadCameras(new CameraInfo { Frame = frame });

        await AssertUploaded(frame, web, page.FindByName<Button>("btnTakePicture"));

        Assert.False(panel.IsVisible);
    }

    [Fact]
    public async Task UploadSendsThePickedFile()
    {
        var file = Path.GetTempFileName();
        byte[] image = [0x89, 0x50, 0x4E, 0x47, 9, 8];
        File.WriteAllBytes(file, image);
        // The phone's picker returns this temp file before the activity starts.
        var (page, web, panel) = StartWizard(phone => phone.PickedFile = file);

        await AssertUploaded(image, web, page.FindByName<Button>("btnUpload"));

        Assert.False(panel.IsVisible);
    }

    [Fact]
    public void CancelledPickUploadsNothing()
    {
        var (page, web, panel) = StartWizard();
        // No file is set on the picker, so picking counts as cancelled: no script is added and the
        // panel stays shown.
        var scripts = web.Scripts.Count;

        page.FindByName<Button>("btnUpload").SendClicked();

        Assert.Equal(scripts, web.Scripts.Count);
        Assert.True(panel.IsVisible);
    }

    [Fact]
    public void CancelHidesThePanel()
    {
        var (page, _, panel) = StartWizard();

        page.FindByName<Button>("btnCancel").SendClicked();

        Assert.False(panel.IsVisible);
    }
}
