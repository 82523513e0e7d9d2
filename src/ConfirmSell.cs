/*
 * Lays out a sell confirmation dialog that holds a 5 by 4 grid of 20 unit icons. It stretches the
 * background and shifts the message, the buttons and the whole dialog according to how many icon
 * rows are used. Awake instantiates the grid once. SetUI then places each element at a fixed base
 * coordinate plus an offset, so repeated calls do not accumulate. The message label's height feeds
 * both the background scale and the button positions, so messageLabel.text has to be set before
 * SetUI.
 */
using UnityEngine;

public class ConfirmSell : MonoBehaviour
{
    /// <summary>
    /// The negative of this value stands in as the message height when the label is empty. The
    /// background then becomes 559-27 = 532 tall and the buttons rise to -462.
    /// </summary>
    private const float HEIGHT_OF_THE_MESSEGE_LABEL_ONE_LINE = 27; // 27は目分量
    private const float LABEL_THREE_ROWS = 3;
    public GameObject unitPrefab;
    public Transform unitsRoot;

    public UILabel messageLabel;
    [SerializeField]
    private Transform titleLabel;
    [SerializeField]
    private Transform bg;
    [SerializeField]
    private Transform messege;
    [SerializeField]
    private Tween sellButton;
    [SerializeField]
    private Tween backButton;
    public MUnit[] units;

    private float TitleLabelLocalPositionY
    {
        set
        {
            float baseY = 216;
            float y = baseY + value;
            titleLabel.localPosition = new Vector3(titleLabel.localPosition.x, y, titleLabel.localPosition.z);
        }
    }

    private float BGLocalScaleY
    {
        // Returns the actual current scale, not the value last assigned, and SetUI uses this when
        // it compares against 742.
        get { return bg.localScale.y; }
        set
        {
            float baseY = 559;
            // Example: a message 54 tall and an offset of 200 give 559+54+200 = 813.
            float y = baseY + MessegeLabelLocalScaleY + value;
            bg.localScale = new Vector3(bg.localScale.x, y, bg.localScale.z);
        }
    }

    private float BGLocalPositionY
    {
        set
        {
            float baseY = 300f;
            float y = baseY + value;
            bg.localPosition = new Vector3(bg.localPosition.x, y, bg.localPosition.z);
        }
    }

    private float ConfirmSellLocalPositionY
    {
        set
        {
            float baseY = 0f;
            float y = baseY + value;
            this.gameObject.transform.localPosition = new Vector3(this.gameObject.transform.localPosition.x, y, this.gameObject.transform.localPosition.z);
        }
    }

    private float ConfirmSellLocalPositionZ
    {
        set
        {
            float baseZ = 0f;
            float z = baseZ + value;
            this.gameObject.transform.localPosition = new Vector3(this.gameObject.transform.localPosition.x, this.gameObject.transform.localPosition.y, z);
        }
    }

    private float MessegeLocalPositionY
    {
        set
        {
            float baseY = -52;
            float y = baseY + value;
            messege.localPosition = new Vector3(messege.localPosition.x, y, messege.localPosition.z);
        }
    }

    private float MessegeLabelLocalScaleY
    {
        get
        {
            if (!string.IsNullOrEmpty(messageLabel.text))
            {
                // Height in parent units: the label's relative size times its transform's Y scale.
                return messageLabel.relativeSize.y * messageLabel.cachedTransform.localScale.y;
            }
            else
            {
                return -HEIGHT_OF_THE_MESSEGE_LABEL_ONE_LINE;
            }
        }
    }

    private float SellButtonLocalPositionY
    {
        set
        {
            float baseY = -489;
            // Subtracting the message height pushes the button down for taller text: a height of
            // 54 and an offset of -100 give -489-54-100 = -643.
            float y = baseY - MessegeLabelLocalScaleY + value;
            sellButton.transform.localPosition = new Vector3(sellButton.transform.localPosition.x, y, sellButton.transform.localPosition.z);
            // The tween gets the same Y written into it so that it matches the moved button.
            sellButton.WriteOrgPositionY(y);
        }
    }

    private float BackButtonLocalPositionY
    {
        set
        {
            float baseY = -489;
            float y = baseY - MessegeLabelLocalScaleY + value;
            backButton.transform.localPosition = new Vector3(backButton.transform.localPosition.x, y, backButton.transform.localPosition.z);
            backButton.WriteOrgPositionY(y);
        }
    }

    void Awake()
    {
        // Unitは20個固定
        units = new MUnit[20];
        // col = i%5 and row = i/5, so x runs from -200 to 200 in steps of 100 and each row drops
        // 100. For i=7: col 2, row 1, offset (0,-100,0).
        for (int i = 0; i < 20; ++i)
        {
            int col = i % 5;
            int row = i / 5;
            Vector3 offset = new Vector3((col - 2) * 100, -row * 100, 0);
            units[i] = GameObjectExtension.Instantiate<MUnit>(unitPrefab, unitsRoot, offset);
        }
    }

    public void SetUI(int iconLow)
    {
        TitleLabelLocalPositionY = 0f;
        BGLocalPositionY = 0f;
        // Up to two rows fit the base layout, and each extra row adds 100. An iconLow of 4 gives
        // an offset of 200, which moves the message and buttons down 200 and grows the background
        // by 200.
        if (2 < iconLow)
        {
            int defaultLow = iconLow - 2;
            float offset = 100f * defaultLow;
            MessegeLocalPositionY = -offset;
            SellButtonLocalPositionY = -offset;
            BackButtonLocalPositionY = -offset;
            BGLocalScaleY = offset;
        }
        else
        {
            MessegeLocalPositionY = 0f;
            SellButtonLocalPositionY = 0f;
            BackButtonLocalPositionY = 0f;
            BGLocalScaleY = 0f;
        }

        // offsetで増えた分座標をずらず
        if (BGLocalScaleY > 742f)
        {
            ConfirmSellLocalPositionY = BGLocalScaleY - 742f;
            ConfirmSellLocalPositionZ = -1100f;
        }
        else
        {
            ConfirmSellLocalPositionY = 0f;
            ConfirmSellLocalPositionZ = 0f;
        }
    }

    void Update()
    {
    }

}
