/*
 * Swings this object a quarter turn about its local Z axis to open, and back to its starting
 * rotation to close, easing there over several frames; PrepnoutStav toggles between the two.
 */
using UnityEngine;

public class VytahoveDvere : MonoBehaviour
{
    
    [SerializeField] private float rychlostOtacieni = 2f;

    private bool jeOtevreno = false;
    private bool jeVPohybu = false;
    private Quaternion ciloveOtoceni;
    private Quaternion pocatecniOtoceni;

    void Start()
    {
        pocatecniOtoceni = transform.rotation;
        ciloveOtoceni = pocatecniOtoceni;
    }

    void Update()
    {
        if (jeVPohybu)
        {
            // Plynulá rotace do cílového stavu
            transform.rotation = Quaternion.Slerp(transform.rotation, ciloveOtoceni, Time.deltaTime * rychlostOtacieni);

            // Kontrola, jestli došlo na cíl
            if (Quaternion.Angle(transform.rotation, ciloveOtoceni) < 0.1f)
            {
                // Snapping once within 0.1 degrees ends the otherwise endless easing.
                transform.rotation = ciloveOtoceni;
                jeVPohybu = false;
            }
        }
    }

    public void Otevrit()
    {
        ciloveOtoceni = pocatecniOtoceni * Quaternion.Euler(0, 0, -90f);
        jeVPohybu = true;
        jeOtevreno = true;
    }

    public void Zavrit()
    {
        ciloveOtoceni = pocatecniOtoceni * Quaternion.Euler(0, 0, 0f);
        jeVPohybu = true;
        jeOtevreno = false;
    }

    public void PrepnoutStav()
    {
        if (jeOtevreno)
            Zavrit();
        else
            Otevrit();
    }
}
