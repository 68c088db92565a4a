/*
 * Builds a grid from the Images/Lion texture, with one prefab instance per pixel under parent, and
 * zooms that grid with the mouse wheel. Start walks pixel rows from the top, beginning at the
 * top-left corner (-width/2, height/2) with a spacing of 1, so the grid reads the same way up as
 * the image. It also records each distinct pixel color in colors. The texture must be readable for
 * GetPixel to work.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UI;

public class Test : MonoBehaviour
{
    [SerializeField] private List<Color> colors;
    [SerializeField] private GameObject prefab;
    [SerializeField] private GameObject parent;

    public void Start()
    {
        Texture2D texture = Resources.Load<Texture2D>("Images/Lion");

        Vector3 start = new Vector3(texture.width/2 * -1, texture.height / 2, 0f);

        float distance = 1f;

        Vector3 current = start;

        int count = 1;

        for(int k = 0; k < texture.height; k++)
        {
            for(int j = 0; j < texture.width; j++)
            {
                // GetPixel counts rows from the bottom, so row k from the top is height - 1 - k.
                var color = texture.GetPixel(j, texture.height - 1 - k);

                // Alpha is set to 1 and the color passes through 8-bit Color32 before the
                // duplicate check.
                Color32 color32 = new Color(color.r, color.g, color.b);

                if (!colors.Contains(color32))
                {
                    colors.Add(color32);
                }

                var num = Instantiate(prefab).GetComponent<Number>();

                count++;

                num.transform.SetParent(parent.transform);

                num.transform.localScale = Vector3.one;
                num.transform.localPosition = current;

                current += Vector3.right * distance;
            }

            // Each row of texture pixels, from the top, is laid out as a screen row, one step down per row.
            current = start + Vector3.down * distance * (k + 1);
        }
        Debug.Log(count);
    }

    public void Update()
    {
        if (Input.GetAxis("Mouse ScrollWheel") != 0f)
        {
            // The wheel delta is added to all three scale axes, zooming the whole grid around
            // parent's pivot.
            parent.transform.localScale += Vector3.one * Input.GetAxis("Mouse ScrollWheel");
        }
    }
}
