/*
 * Draws an integer as a row of digit sprites under this object, one child per digit. CreateNumbers
 * clears old children and then calls CreateNumber once per digit from the lowest digit up, each
 * call taking bufLvl % 10 and then dividing bufLvl by 10. DirectionLeft picks whether the row
 * grows right from the origin or left from it.
 */
using UnityEngine;

public class Number : MonoBehaviour
{
    public int InputNumber;
    public bool WithInputNumber;

    public bool DirectionLeft;
    public int CountNull;

    private int currentNumber;

    private int bufLvl;

    private int order;

    Sprite[] sprites;

    Transform digitTransform;

    public int GetCurrentNumber()
    {
        return currentNumber;
    }

    public void CreateNumbers(int number)
    {
        currentNumber = number;
        // The sorting order is read from the existing first child before children are cleared, so
        // the object needs at least one child.
        order = transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder;
        if (number < 0)
        {
            number = 0;
        }

        ClearNumber();

        // Gives the digit count minus one, so 123 gives 2; zero is handled by its own branch
        // below.
        int lvl = (int)Mathf.Log10(number);
        if (CountNull != 0)
        {
            // CountNull + 1 digits are drawn and missing high digits come out as 0.
            lvl = CountNull;
        }

        bufLvl = number;


        sprites = Resources.LoadAll<Sprite>("numbers");

        if (number == 0)
        {
            CreateNumber(0);
        }
        else
        {
            if (!DirectionLeft)
            {
                // For 123 with digit width w, digit 3 goes to 2w, 2 to w and 1 to 0, so the number
                // reads rightwards from the origin.
                for (int i = lvl + 1; i > 0; i--)
                {
                    CreateNumber(i);
                }
            }
            else
            {
                // Here the lowest digit sits at the origin and higher digits step left, so 123
                // ends at the origin.
                for (int j = 0; j <= lvl; j++)
                {
                    CreateNumber(j);
                }
            }

        }


    }

    void ClearNumber()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {
        if (WithInputNumber)
        {
            CreateNumbers(InputNumber);
        }
    }

    void CreateNumber(float width)
    {
        int widthShift = 1;
        Vector3 direction = Vector3.right;
        if (DirectionLeft == true)
        {
            widthShift = 0;
            direction = Vector3.left;
        }


        GameObject obj = new GameObject();
        digitTransform = obj.transform;
        digitTransform.parent = transform;
        SpriteRenderer spriteRenderer = obj.AddComponent<SpriteRenderer>();
        // The sprite at index d of the numbers resource is shown for digit d.
        spriteRenderer.sprite = sprites[bufLvl % 10];
        spriteRenderer.sortingOrder = order;

        float maxWidth = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            float bufSizeX = transform.GetChild(i).GetComponent<Renderer>().bounds.size.x;
            if (bufSizeX > maxWidth)
            {
                maxWidth = bufSizeX;
            }
        }
        digitTransform.localPosition = direction * maxWidth * (width - widthShift);


        if (width == 0)
        {
            digitTransform.localPosition = Vector3.zero;
        }

        digitTransform.localScale = Vector3.one;
        digitTransform.localRotation = Quaternion.identity;

        bufLvl = bufLvl / 10;

    }
}
