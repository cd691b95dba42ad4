/*
 * Shows one image at a time from a list and steps through it with left and right buttons that
 * disable at the ends. Images come either from textures under a Resources path, each wrapped in a
 * new child sprite, or from sprites found through GetObjects. Subclasses override the show and
 * hide hooks; MovieViewer adds video start and stop to the same fades.
 */
using System.Collections.Generic;
using UnityEngine;

public class ImageViewer : MonoBehaviourEx
{
    [SerializeField]
    private Button m_btnLeft;

    [SerializeField]
    private Button m_btnRight;

    [SerializeField]
    private Vector2 m_imageSize;

    [SerializeField]
    private Vector3 m_imagePos;

    [SerializeField]
    private string m_resourcesPath = string.Empty;

    [SerializeField]
    private string m_nameFilter;

    private bool m_resourcesInitialized;

    private List<Sprite> m_images;
    private int m_index;

    public Sprite CurrentImage
    {
        get { return m_images[m_index]; }
    }

    protected virtual void Start()
    {
        // Initialize must run first, since CastVisibleCondition does nothing until resources are
        // marked initialized.
        Initialize();
        CastVisibleCondition();

        m_btnLeft.onMouseClick += delegate(MouseResponder a)
        {
            if (m_index > 0)
            {
                m_btnRight.Enable();

                m_index--;
                // The image being hidden is the one at the old index, now m_index + 1.
                SwitchSprites(m_images[m_index], m_images[m_index + 1]);

                if (m_index == 0)
                {
                    m_btnLeft.Disable();
                }
            }
        };

        m_btnRight.onMouseClick += delegate(MouseResponder a)
        {   
            if (m_index < m_images.Count - 1)
            {
                m_btnLeft.Enable();

                m_index++;
                SwitchSprites(m_images[m_index], m_images[m_index - 1]);

                if (m_index == m_images.Count - 1)
                {
                    m_btnRight.Disable();
                }
            }
        };
    }

    protected virtual void SwitchSprites(Sprite forShow, Sprite forHide)
    {
        forShow.FadeIn();
        forHide.FadeOut();
    }

    protected virtual void ActivateImage(Sprite image)
    {
        image.opacity = 1;
    }

    protected virtual void DeactivateImage(Sprite image)
    {
        image.opacity = 0;
    }

    private void CastVisibleCondition()
    {
        if (m_images == null || !m_resourcesInitialized)
        {
            return;
        }

        m_btnLeft.Enable();
        m_btnRight.Enable();

        // With a single image both buttons end up disabled. Every image is then made transparent,
        // and only the current one is made opaque.
        if (m_index >= m_images.Count - 1)
        {
            m_btnRight.Disable();
        }

        if (m_index <= 0)
        {
            m_btnLeft.Disable();
        }
        
        if (m_images.Count > 0)
        {
            for (int i = 0; i < m_images.Count; i++)
            {
                DeactivateImage(m_images[i]);
            }

            ActivateImage(m_images[m_index]);
        }
    }

    void Initialize()
    {
        if (!m_resourcesInitialized)
        {
            if (m_resourcesPath != string.Empty)
            {
                m_images = new List<Sprite>();

                Object[] ogs = Resources.LoadAll(m_resourcesPath);
                foreach(Object og in ogs)
                {
                    if (og as Texture != null)
                    {
                        // An empty filter matches every name, because string.Contains returns true
                        // for an empty string; only null skips filtering.
                        if (m_nameFilter != null)
                        {
                            if(((Texture)og).name.Contains(m_nameFilter))
                            {
                                AddImage((Texture)og);
                            }
                        }
                        else
                        {
                            AddImage((Texture)og);
                        }
                    }
                }
            }
            else
            {
                m_images = this.GetObjects<Sprite>();
            }

            m_resourcesInitialized = true;
        }
    }

    private void AddImage(Texture texture)
    {
        // The sprite is parented before its scale and position are set, so both are local to the
        // viewer.
        Sprite sprite = Sprite.Create(texture.name, Shader.Find("evnodor/Sprites/Normal"), texture, m_imageSize);
        sprite.transform.parent = transform;
        sprite.transform.localScale = Vector3.one;
        sprite.HotSpotToCenter();
        sprite.transform.localPosition = m_imagePos;
        sprite.Resize();
        m_images.Add(sprite);
    }
}

public class MovieViewer : ImageViewer
{
    protected override void SwitchSprites(Sprite forShow, Sprite forHide)
    {
        base.SwitchSprites(forShow, forHide);

        forShow.PlayVideo(true);
        forHide.StopVideo();
    }

    protected override void ActivateImage(Sprite image)
    {
        base.ActivateImage(image);

        image.PlayVideo(true);
    }

    protected override void DeactivateImage(Sprite image)
    {
        base.DeactivateImage(image);

        image.StopVideo();
    }
}
