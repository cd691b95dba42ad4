/*
 * Builds one guide page with a text block on the left and a column of thumbnail images on the
 * right; any thumbnail can be clicked to grow to full size at the page centre and clicked again to
 * shrink back. LoadResources must run first to create the text mesh and sprites, then Init lays
 * out the thumbnails and hooks their clicks. Show, Hide, the opacity property and the fades then
 * act on the text and all sprites together. m_activeImage is shared by the click handler and both
 * animations, so only one image is enlarged at a time.
 */
using UnityEngine;

public class SGPageView : GameElement
{
#pragma warning disable 169, 414, 649
    #region editor properties
    [SerializeField] private TextMesh m_text;
    [SerializeField] private Sprite[] m_images;
    #endregion
#pragma warning restore 169, 414, 649
    private Sprite m_activeImage = null;
    private readonly Vector3 START_IMG_POS = new Vector3(350, 220, -1);
    private readonly Vector3 TEXT_POS = new Vector3(-395, 280, -1);
    private const float DECREASE_SCALE = 0.27f;
    private const float IMAGE_ANIM_TIME = 0.2f;
    private const float SPACE_BETWEEN_IMAGE = 10f;
    private const float TEXT_ALIGN = 630f;
    public const float SHOW_HIDE_PAGE_TIME = 0.3f;

    private Vector3 m_imagePosBeforActivation;

    public float opacity
    {
        get
        {
            // Reads the opacity of the first image only and gives 0 when the page has no images.
            return m_images.Length > 0 ? m_images[0].opacity : 0f;
        }
        set
        {
            float op = Mathf.Clamp01(value);
            foreach (Sprite image in m_images)
            {
                image.opacity = op;
            }
            Color withOpacity = m_text.renderer.material.color;
            withOpacity.a = op;
            m_text.renderer.material.color = withOpacity;
        }
    }

    public void LoadResources(string text, string[] imageNames)
    {
        float textSize = 9f;
        // Text longer than 1000 characters drops from size 9 to 8.2 so a long page still fits the
        // text area.
        if (text.Length > 1000)
        {
            textSize = 8.2f;
        }
        m_text = TextMeshExtensions.CreateTextMesh(text, "times", textSize, true, TEXT_ALIGN, "\t");
        m_text.anchor = TextAnchor.UpperLeft;
        m_text.transform.parent = transform;
        m_text.transform.localPosition = TEXT_POS;
        m_text.renderer.sharedMaterial.color = new Color(1f, 0.9f, 0.57f, 1f);

        m_images = new Sprite[imageNames.Length];
        for (int i = 0; i < imageNames.Length; i++)
        {
            Texture tex = Resources.Load("strategy_guide/screens/" + imageNames[i]) as Texture;
            // A missing texture is logged and replaced by a placeholder, so the sprite then takes
            // the placeholder's name.
            if (tex == null)
            {
                Debug.Log("no texture: " + imageNames[i]);
                tex = Resources.Load("strategy_guide/no_texture") as Texture;
            }
            m_images[i] = Sprite.Create(tex.name, Shader.Find("evnodor/Sprites/Normal"), tex, new Vector2(640, 480));
            m_images[i].transform.parent = transform;
            // The hot spot is set to the sprite's centre so that scaling and moving act around its
            // middle.
            m_images[i].hotSpot = new Vector2(m_images[i].width / 2, m_images[i].height / 2);
            m_images[i].Resize();
        }
    }

    public void Init()
    {
        for (int i = 0; i < m_images.Length; i++)
        {
            // Thumbnails stack downward from START_IMG_POS, each one step lower using that image's
            // own height. For a 480-pixel-tall image the step is 480 × 0.27 + 10 = 139.6, so the
            // second such image sits at y 80.4 and the third at y −59.2.
            m_images[i].transform.localPosition = new Vector3(START_IMG_POS.x, START_IMG_POS.y - (m_images[i].height * DECREASE_SCALE + SPACE_BETWEEN_IMAGE) * i, START_IMG_POS.z);
            m_images[i].scale = new Vector2(DECREASE_SCALE, DECREASE_SCALE);

            m_images[i].onMouseClick += (image) =>
            {
                // Clicking the enlarged image shrinks it. Clicking any other image while one is
                // enlarged does nothing.
                if (image == m_activeImage)
                {
                    DeactivateImage();
                }
                else if (m_activeImage == null)
                {
                    ActivateImage(image as Sprite);
                    AudioSystem.PlaySound("common/sg_click_photo");
                }
            };
        }
    }

    private void ActivateImage(Sprite image)
    {
        // No new grow animation starts while a ScaleChanger is still attached to the image.
        if (m_activeImage != image && image.GetComponent<ScaleChanger>() == null)
        {
            // The saved position, including the original z, is where DeactivateImage sends the
            // image back. The z step moves the image off the depth shared by the other thumbnails.
            m_imagePosBeforActivation = image.transform.localPosition;
            image.z--;

            image.gameObject.AddComponent<ScaleChanger>().Change(new Vector3(DECREASE_SCALE, DECREASE_SCALE, 1), Vector3.one, 0, IMAGE_ANIM_TIME, ChangeType.StartToEnd);

            image.gameObject.AddComponent<LocalPositionChanger>().Change(new Vector3(0, 0, image.z), 0, IMAGE_ANIM_TIME, ChangeType.StartToEnd);

            m_activeImage = image;
        }
    }

    private void DeactivateImage()
    {
        if (m_activeImage != null && m_activeImage.GetComponent<ScaleChanger>() == null)
        {
            // m_activeImage is cleared only when the shrink finishes. Until then every other click
            // is ignored by the handler set up in Init.
            m_activeImage.gameObject.AddComponent<ScaleChanger>().Change(Vector3.one, new Vector3(DECREASE_SCALE, DECREASE_SCALE, 1), 0, IMAGE_ANIM_TIME, ChangeType.StartToEnd).onFinish += () =>
            {
                m_activeImage = null;
            };

            m_activeImage.gameObject.AddComponent<LocalPositionChanger>().Change(m_imagePosBeforActivation, 0, IMAGE_ANIM_TIME, ChangeType.StartToEnd);
        }
    }

    public void Show()
    {
        m_text.renderer.enabled = true;
        foreach (Sprite image in m_images)
        {
            image.Show();
        }
    }

    public void Hide()
    {
        m_text.renderer.enabled = false;
        foreach (Sprite image in m_images)
        {
            image.Hide();
        }
    }

    public override void FadeIn(float to)
    {
        foreach (Sprite image in m_images)
        {
            // The `to` argument is not used here: each image fades to opacity 1 over
            // SHOW_HIDE_PAGE_TIME.
            image.gameObject.AddComponent<OpacityChanger>().Change(1, 0, SHOW_HIDE_PAGE_TIME, ChangeType.StartToEnd);
        }
        m_text.FadeInOldWay(1, SHOW_HIDE_PAGE_TIME);
    }

    public override void FadeOut()
    {
        foreach (Sprite image in m_images)
        {
            image.gameObject.AddComponent<OpacityChanger>().Change(0, 0, SHOW_HIDE_PAGE_TIME, ChangeType.StartToEnd);
        }
        m_text.FadeOutOldWay(SHOW_HIDE_PAGE_TIME);
    }
}
