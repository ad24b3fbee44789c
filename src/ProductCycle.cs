/*
 * Shows one product at a time by moving all other products to x = 2000 and the current one to x =
 * 0, leaving y and z unchanged.
 */
using UnityEngine;

public class ProductCycle : MonoBehaviour
{
    public GameObject[] products;
    private int currentIndex = 0;

    void Start()
    {
        SetActiveProduct(currentIndex);
    }

    void SetActiveProduct(int index)
    {
        for (int i = 0; i < products.Length; i++)
        {
            if (i == index)
            {
                products[i].transform.position = new Vector3(0, products[i].transform.position.y, products[i].transform.position.z);
            }
            else
            {
                products[i].transform.position = new Vector3(2000, products[i].transform.position.y, products[i].transform.position.z);
            }
        }
    }

    public void NextProduct()
    {
        // Wraps forward: with 3 products, index 2 becomes (2 + 1) % 3 = 0.
        currentIndex = (currentIndex + 1) % products.Length;
        SetActiveProduct(currentIndex);
    }

    public void PreviousProduct()
    {
        // Adding Length keeps the operand non-negative, so index 0 with 3 products becomes (0 - 1
        // + 3) % 3 = 2.
        currentIndex = (currentIndex - 1 + products.Length) % products.Length;
        SetActiveProduct(currentIndex);
    }

    public void QuitApp()
    {
        Application.Quit();
    }
}
