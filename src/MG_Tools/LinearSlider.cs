/*
 * A horizontal slider whose Value runs from 0 to 1; it moves a knob sprite, scales an optional
 * progress bar and reports each change through onChange. Input comes from optional left and right
 * buttons that step by 0.1, and from dragging the knob, which App.TrackMouse follows until
 * release. Subclasses must assign slider before Start, and range and m_xStartPos before the first
 * change of Value.
 */
using System;
using UnityEngine;

namespace MG_Tools {
    public class LinearSlider : MonoBehaviourEx {
        protected float range = 200;
        protected float m_offset = 20;
        protected float m_xStartPos;
        protected bool m_isEnabled = true;

        public bool ignoreBarriers = false;

        protected Sprite slider, progressScale, leftButton, rightButton;
        private Action<MouseResponder> onMouseDownBarrierIgnore;
        public Action<LinearSlider> onChange;

        private float m_prevValue = 0;
        /// <summary>
        /// Starts at -1, outside the clamped range, so the first assignment always counts as a
        /// change and places the knob.
        /// </summary>
        private float m_value = -1;
        public float Value {
            get {
                return m_value;
            }
            set {
                // Input is clamped to 0..1 and equal values are ignored, so onChange fires only on
                // real changes.
                float newValue = Mathf.Clamp01(value);

                if (m_value != newValue) {
                    m_value = newValue;

                    UpdateKnobPosition();
                    RecalcProgressScale();
                    if (onChange != null)
                        onChange(this);
                }
            }
        }

        public void OnSliderMouseDown(MouseResponder mr) {
            if (!m_isEnabled)
                return;
            App.OverrideCursor(Cursor.Type.Hand);
            App.TrackMouse(OnSliderMouseHold, OnSliderMouseUp);
        }

        public virtual void Start() {
            if (leftButton != null && rightButton != null) {
                leftButton.onMouseClick += delegate(MouseResponder click) {
                    Value -= 0.1f;
                };
                rightButton.onMouseClick += delegate(MouseResponder click) {
                    Value += 0.1f;
                };
            }

            // With ignoreBarriers set, the sprite's own onMouseDown is not used. Instead, DoUpdate
            // hit-tests the knob mesh on each left press and forwards the press here.
            if (!ignoreBarriers) {
                slider.onMouseDown += OnSliderMouseDown;
            } else {
                onMouseDownBarrierIgnore += OnSliderMouseDown;
            }
        }

        private void OnSliderMouseHold(Vector2 mp) {
            if (m_isEnabled) {
                // The pointer's offset from the slider's transform, divided by range, is shifted
                // by 0.5. With range 200, a pointer 50 units to the right gives 0.75.
                Value = Mathf.Clamp01((mp.x - transform.position.x) / range + 0.5f);
            }
        }

        private void OnSliderMouseUp(Vector2 mp) {
            App.OverrideCursor(null);
        }

        protected virtual void UpdateKnobPosition() {
            // Maps 0 to m_xStartPos - range/2 and 1 to m_xStartPos + range/2. While disabled,
            // Value still changes but the knob does not move.
            if (m_isEnabled)
                slider.x = (m_value - 0.5f) * range + m_xStartPos;
        }

        protected virtual void RecalcProgressScale() {
            if (progressScale == null) return;

            // scaleX makes the bar's scaled width equal range times Value. A bar 100 wide with
            // range 200 at Value 0.5 gets a scale of 1.
            float scaleX = range / progressScale.width * Value;

            progressScale.transform.localScale = new Vector3(scaleX, 1, 1);

            Vector3 newPos = progressScale.transform.localPosition;
            float xOffset = -progressScale.width - m_offset;

            progressScale.transform.localPosition = new Vector3(xOffset, newPos.y, newPos.z);
        }

        public void Enable() {
            this.m_isEnabled = true;
        }

        public void Disable() {
            this.m_isEnabled = false;
        }


        public override void DoUpdate(float timeDelta) {
            base.DoUpdate(timeDelta);

            if (ignoreBarriers && Input.GetMouseButtonDown(0) && MG_Tool_Functions.MeshCast(slider.gameObject, App.mousePosition)) {
                if (onMouseDownBarrierIgnore != null)
                    onMouseDownBarrierIgnore(slider);
            }
        }
    }
}
