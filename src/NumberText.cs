/*
 * Draws an integer as a centered row of DigitText children, reusing existing children and spawning
 * more from the DigitText template; digits are green when the number is positive and red for zero
 * or negative.
 */
using UnityEngine;

public class NumberText : ObjectId
{
    public DigitText DigitText;

    public void SetNumber(int number)
    {
        // Spacing is the digit sprite's width less 0.1, so neighbouring digits slightly overlap.
        float width = DigitText.GetComponent<SpriteRenderer>().sprite.bounds.size.x - 0.1f;
        Color color = Color.red;
        if (number > 0)
        {
            color = Color.green;
        }

        // Only the magnitude is drawn; the sign shows only through the color.
        char[] values = Mathf.Abs(number).ToString().ToCharArray();
        // Centers the row on the parent, so three digits with width 1 start at -1 and land at -1,
        // 0 and 1.
        float start = -0.5f * width * (values.Length - 1);
        for (int i = 0; i < values.Length; i++)
        {
            int num = int.Parse(values[i].ToString());
            DigitText dt;
            // Existing children are reused; extras left from a longer number are hidden below.
            if (i < transform.childCount)
            {
                dt = transform.GetChild(i).GetComponent<DigitText>();
                dt.gameObject.SetActive(true);
            }
            else
            {
                dt = Instantiate(DigitText, transform, false);
            }

            dt.Digit = num;
            dt.transform.localPosition = Vector3.right * (start + (i * width));
            dt.GetComponent<SpriteRenderer>().color = color;
        }
        for (int i = values.Length; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }
}
