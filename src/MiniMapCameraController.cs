/*
 * Pans and zooms an orthographic minimap camera from pointer events on a UI rect. Pixels are
 * mapped to 0..1 across the rect, view sizes come from orthographicSize and the render texture's
 * aspect, and every move ends in ApplyBounds so the view stays inside cameraBounds. OnDragStart
 * must run before OnMouseDrag, which measures from the cursor and view that OnDragStart stored.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using SofaWorldCore;

[RequireComponent(typeof(RectTransform), typeof(EventTrigger))]
public class MiniMapCameraController : MonoBehaviour
{
    [SerializeField] Rect cameraBounds = new Rect(-10, -10, 20, 20);
    [SerializeField] Transform cameraTransform = null;
    [SerializeField] Camera camera = null;
    [SerializeField] float minZoom;
    [SerializeField] float zoomSpeed;
    [SerializeField] float panSpeed;

    [SerializeField] Material[] iconMaterials = new Material[] { };

    void OnEnable()
    {

            // Needs the local player instance to exist whenever the component is enabled.
            FocusOnPlayer();
        

    }

    void Update()
    {
        foreach (Material m in iconMaterials)
        {
            m.SetFloat("_OrthographicSize", camera.orthographicSize);
        }
    }

    Vector2 dragStartCursor;
    Rect dragStartViewport;


    /// <summary>
    /// Corner 0 is bottom-left and corner 2 is top-right. Corners (100,50)-(300,250) with pixel
    /// (200,100) give (0.5,0.25), and pixels outside the rect fall outside 0..1.
    /// </summary>
    Vector2 Unitize(Vector2 screenPixel)
    {
        RectTransform rt = transform as RectTransform;
        var wc = new Vector3[4];
        rt.GetWorldCorners(wc);
        return new Vector2((screenPixel.x - wc[0].x) / (wc[2].x - wc[0].x), (screenPixel.y - wc[0].y) / (wc[2].y - wc[0].y));
    }

    /// <summary>
    /// Half height is orthographicSize. Size 5 on a 200x100 texture gives half width 10, so the
    /// view spans x-10..x+10 by y-5..y+5 around the camera's local position.
    /// </summary>
    Rect VisibleRegion()
    {
        float h = camera.orthographicSize;
        float w = (camera.activeTexture.width * h) / camera.activeTexture.height;
        return new Rect(cameraTransform.localPosition.x - w, cameraTransform.localPosition.y - h, w + w, h + h);
    }

    // pan

    public void OnDragStart(BaseEventData eventData)
    {
        var pdat = eventData as PointerEventData;

        dragStartCursor = Unitize(pdat.position);
        dragStartViewport = VisibleRegion();
    }

    /// <summary>
    /// If the view is larger than the bounds, the max-edge checks run last and win, which aligns
    /// the view to the right or top edge.
    /// </summary>
    void ApplyBounds()
    {
        var r = VisibleRegion();

        if (r.x < cameraBounds.x)
            r.x = cameraBounds.x;
        if (r.x + r.width > cameraBounds.x + cameraBounds.width)
            r.x = cameraBounds.x + cameraBounds.width - r.width;
        if (r.y < cameraBounds.y)
            r.y = cameraBounds.y;
        if (r.y + r.height > cameraBounds.y + cameraBounds.height)
            r.y = cameraBounds.y + cameraBounds.height - r.height;

        cameraTransform.localPosition = new Vector3(r.x + r.width * 0.5f, r.y + r.height * 0.5f, 0);
    }

    public void OnMouseDrag(BaseEventData eventData)
    {
        var pdat = eventData as PointerEventData;

        // Measured from the drag start, not the last frame. A drag across the full rect width
        // moves orthographicSize units, multiplied by the aspect for x and by panSpeed.
        var cursor = Unitize(pdat.position) - dragStartCursor;
        cursor *= camera.orthographicSize;
        cursor.x *= camera.activeTexture.width / (float)camera.activeTexture.height;
        cursor *= panSpeed;

        Rect r = new Rect(dragStartViewport.x + cursor.x, dragStartViewport.y + cursor.y, dragStartViewport.width, dragStartViewport.height);

        cameraTransform.localPosition = new Vector3(r.x + r.width * 0.5f, r.y + r.height * 0.5f, 0);
        ApplyBounds();
    }

    // zoom

    public void ZoomStep(float zoomDistance)
    {
        float zoom = camera.orthographicSize;
        // Both branches give size * 1.005^-distance, so distance 100 turns size 10 into about 6.07
        // and distance -100 turns it into about 16.47.
        if (zoomDistance < 0) zoom /= Mathf.Pow(1.005f, zoomDistance);
        if (zoomDistance > 0) zoom *= Mathf.Pow(1.005f, -zoomDistance);
        // The cap is half the bounds height divided by the aspect when the aspect is above 1.
        // Height 20 on a 2:1 texture caps the size at 5, whose 20-wide view fits the bounds.
        camera.orthographicSize = Mathf.Clamp(
            zoom, minZoom,
            cameraBounds.height * 0.5f / Mathf.Max(1, ((float)camera.activeTexture.width) / camera.activeTexture.height));
        ApplyBounds();
    }

    public void FocusOnPlayer()
    {
        cameraTransform.position = new Vector3(PlayerRemoteSetup.localPlayerInstance.transform.position.x, 0, PlayerRemoteSetup.localPlayerInstance.transform.position.z);
        ApplyBounds();
    }

    public void OnScroll(BaseEventData eventData)
    {
        var pdat = eventData as PointerEventData;

        float wheel = pdat.scrollDelta.y * zoomSpeed;

        float zoom = camera.orthographicSize;
        if (wheel < 0) zoom /= Mathf.Pow(1.005f, wheel);
        if (wheel > 0) zoom *= Mathf.Pow(1.005f, -wheel);
        Vector2 pos = Unitize(pdat.position);

        // Shifts the camera by how far the cursor's map point moved relative to the centre, which
        // keeps that point under the cursor. With the cursor at the right edge and half width
        // going from 10 to 5, the camera moves +5.
        Rect oldViewport = VisibleRegion();
        Vector2 zoomPosOld = new Vector2(
            oldViewport.x + oldViewport.width * pos.x - cameraTransform.localPosition.x,
            oldViewport.y + oldViewport.height * pos.y - cameraTransform.localPosition.y);
        camera.orthographicSize = Mathf.Clamp(
            zoom, minZoom,
            cameraBounds.height * 0.5f / Mathf.Max(1, ((float)camera.activeTexture.width) / camera.activeTexture.height));

        Rect newViewport = VisibleRegion();
        Vector2 zoomPosNew = new Vector2(
            newViewport.x + newViewport.width * pos.x - cameraTransform.localPosition.x,
            newViewport.y + newViewport.height * pos.y - cameraTransform.localPosition.y);

        cameraTransform.localPosition = cameraTransform.localPosition + new Vector3(zoomPosOld.x - zoomPosNew.x, zoomPosOld.y - zoomPosNew.y, 0);
        ApplyBounds();
    }
}
