/*
 * Store button showing a car preview: Start labels the price, spawns the prefab sized by its body
 * width under a pivot that Update spins, and a click either charges GameManager cash and notifies
 * the parent UI_Store or shows a popup when cash is short.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_SelectableCar : MonoBehaviour
{
    public int price;
    public Text priceText;
    public GameObject actualCarPrefab;
    public Vector3 carLocalPosition;

    public bool isLocked = true;

	private Button btnSelectCarButton;

    private Transform myParent;
	
	void Start ()
    {
        priceText.text = (price == 0) ? "Free" : "$" + price.ToString();

        GameObject myCar = Instantiate(actualCarPrefab, Vector3.zero, Quaternion.identity);
        myCar.transform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
        
        MeshRenderer body = myCar.transform.FindChild("Body").GetComponent<MeshRenderer>();
        Vector3 carScaleVector = transform.localScale;
        // Body width picks the shrink: 10 is small and divides the button's scale by 3, 15 is
        // large and divides by 4 with x offset 0.5, while 8 or below and exactly 13 fall to the
        // default of 2.
        bool smallCar = 8f < body.bounds.size.x && body.bounds.size.x < 13f;
        bool largeCar = body.bounds.size.x > 13f;
        if (smallCar)   { carScaleVector /= 3f; }
        if (largeCar)   { carLocalPosition.x = 0.5f;    carScaleVector /= 4f; }
        if (!largeCar && !smallCar)  { carScaleVector /= 2f; }
        myCar.transform.localScale = carScaleVector;


        // The car sits at carLocalPosition under this pivot, so spinning the pivot turns it around
        // the button's centre.
        GameObject myGo = new GameObject("Parent");
        myGo.transform.parent = transform;
        myGo.transform.localPosition = Vector3.zero;
        myParent = myGo.transform;

        myCar.transform.parent = myGo.transform;
        myCar.transform.localPosition = carLocalPosition;
        btnSelectCarButton = GetComponent<Button>();
        btnSelectCarButton.onClick.AddListener(OnBtnSelectCarClicked);
	}

    void Update()
    {
        if(myParent)   myParent.Rotate(Vector3.up);
    }

	void OnBtnSelectCarClicked()
    {
        if (GameManager.Instance.playerCash >= price)
        {
            // Removing the listener before paying keeps a second click from charging again.
            btnSelectCarButton.onClick.RemoveListener(OnBtnSelectCarClicked);
            
            GameManager.Instance.playerCash -= price;
            GetComponentInParent<UI_Store>().OnItemSelected(this);
        }
        else
        {
            ((UI_Store)UI_Manager.Instance.panels[Panel_Enums.PANEL.STORE]).ShowPopup("Not Enough Coins");
        }
    }
}
