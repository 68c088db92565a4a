/*
 * One cell of a numbered grid. Init places and colours it and, for a number other than -1 and
 * below 32, shows that number's sprite and turns the cell on. Clicking the cell, or dragging over
 * it with the left button held, checks its number against Gameplay's current number. A match turns
 * it off and reports it through the Select and Delete callbacks; a miss paints it WrongColor and
 * reports it once. SetEvents must run before any click, since the callbacks are called without
 * null checks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace UI
{
    public class Number : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler
    {
        public delegate void Select(Number instance, int number, bool state);
        public delegate void Delete(Number number);
        private Select selectThis = null;
        private Delete delete = null;
        private RectTransform rect = null;
        private Image image = null;

        [SerializeField] private int colorId;
        [SerializeField] private int number;
        private bool isOn = false;

        #region Access

        public void SetEvents(Select selectThis, Delete delete)
        {
            this.selectThis = selectThis;
            this.delete = delete;
        }

        public int ColorID { get { return colorId; } }
        public bool IsOn { get { return isOn; } set { isOn = value; } }

        #endregion

        public void Init(int y, int x, int number, Color32 color, int colorId)
        {
            image = GetComponent<Image>();

            // -1 and values of 32 or more leave the cell off, without a sprite, and keep the
            // serialized number.
            if (number != -1)
            {
                if (number < 32)
                {
                    this.number = number;
                    isOn = true;
                    image.sprite = Resources.Load<Sprite>("numbers/" + number.ToString());
                }
            }

            image.color = color;
            rect = GetComponent<RectTransform>();
            this.colorId = colorId;
            rect.sizeDelta = new Vector2(5, 5);
            // Cells are 5 units square and shifted 5 to the right: row 2, column 3 sits at (20,
            // -10).
            rect.anchoredPosition = new Vector3(x * 5 + 5, y * (-5));
        }

        public void Destroy()
        {
            try
            {
                Destroy(gameObject);
            }
            catch (Exception e){ Debug.LogWarning(e.Message); }
        }

        public void OnSelect()
        {
            if (Game.Gameplay.instance.CurrentNumber == number)
            {              
                isOn = false;
                selectThis(this, number, true);
                delete(this);
            }
            else
            {
                if (Game.Gameplay.instance.CurrentNumber != number)
                {
                    // An already wrong cell is neither recoloured nor reported again, so repeated
                    // misses count once.
                    if (!image.color.Equals(Game.Gameplay.instance.WrongColor))
                    {
                        image.color = Game.Gameplay.instance.WrongColor;
                        selectThis(this, number, false);
                    }
                }
            }
        }

        public void Remove(Color color)
        {
            image.sprite = null;
            image.color = color;
        }

        public void InitImage(Sprite sprite)
        {
            image.sprite = sprite;
        }

        void OnBecameInvisible()
        {
            //To make performance better
            image.enabled = false;
        }

        void OnBecameVisible()
        {
            image.enabled = true;
        }

        public void SetChosen(int number)
        {
            // Wrong cells keep their colour; others turn grey when they hold the chosen number and
            // white otherwise.
            if (image.color.Equals(Game.Gameplay.instance.WrongColor))
                return;

            if (this.number == number)
                image.color = Color.grey;
            else
                image.color = Color.white;
        }

        public void ChangeColor(Color color)
        {
            // A reset to white keeps the grey highlight on cells holding the current number.
            if (color.Equals(Color.white) && Game.Gameplay.instance.CurrentNumber == number)
            {
                image.color = Color.grey;
                return;
            }

            image.color = color;
        }

        public void ChangeColor(Color color, int number)
        {
            if(this.number.Equals(number))
                image.color = color;
        }

        public void Resize(Vector2 size, int x, int y, int colorId, Transform parent)
        {
            if (this.colorId.Equals(colorId))
            {
                transform.SetParent(parent);
                // SetParent keeps the world transform by default, so the local scale is reset to 1
                // after the move.
                rect.localScale = Vector3.one;

                rect.sizeDelta = size;
                // Unlike Init there is no extra offset: size (10, 10) at column 3, row 2 gives
                // (30, -20).
                rect.anchoredPosition = new Vector3(x * size.x, y * (-size.y));
            }
        }

        /// <summary>
        /// Counts the cell as correctly found without a click, only while it is still on.
        /// </summary>
        public void Pass()
        {
            if (isOn)
            {
                isOn = false;
                selectThis(this, number, true);
                delete(this);
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // A right-button press while GameScene's IsOn is set is ignored; otherwise any button
            // selects an on cell.
            if (Input.GetMouseButtonDown(1))
                if(GameScene.instance.IsOn)
                    return;

            if (isOn)
                OnSelect();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (Input.GetMouseButton(0))
                if (isOn)
                    if (GameScene.instance.IsOn)
                        OnSelect();
        }
    }
}
