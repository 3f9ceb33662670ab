 /*
  * Stores sea-floor heights on an 80 by 80 grid of 0.125-unit cells centred on the water object
  * and answers depth queries at world x and z. In generator mode Start fills HEIGHT_NEW by
  * raycasting down at each cell; afterwards the component registers itself as singletone and
  * deactivates. Queries read HEIGHT_NEW or HEIGHT80 depending on SeaWaterAnim.WaterHight, scaled
  * by the water's vertical scale.
  */
 using UnityEngine;

public class SeaHeightGrid : MonoBehaviour {

    public GameObject boxpref;
    public bool GENERATOR_MODE;
    public float[] HEIGHT_NEW;
    public float[] HEIGHT80;

    public static SeaHeightGrid singletone;

    // Сглаженная глубина: среднее по точке и четырём соседям
    public float GetDepth_Smoots(float x, float y)
    {
        float scale = SeaWaterAnim.singletone.transform.localScale.y * 0.1f;
        // A position becomes a cell by subtracting the water position and half-cell offset,
        // dividing by the cell size and adding 40. Cells wrap modulo 80, so a point 5.0625 below
        // the water's x gives -1, which wraps to 79.
        int cellX = Mathf.RoundToInt((x - SeaWaterAnim.singletone.transform.position.x - 0.0625f) / 0.125f + 40f);
        int cellY = Mathf.RoundToInt((y - SeaWaterAnim.singletone.transform.position.z - 0.0625f) / 0.125f + 40f);

        int gx = cellX % 80;
        int gy = cellY % 80;
        if (gx < 0) gx += 80;
        if (gy < 0) gy += 80;
        // The index is gx * 80 + gy, matching the generator loop with x outer and z inner.
        int center = gx * 80 + gy;

        gx = (cellX + 1) % 80;
        if (gx < 0) gx += 80;
        int right = gx * 80 + gy;

        gx = (cellX - 1) % 80;
        if (gx < 0) gx += 80;
        int left = gx * 80 + gy;

        gx = cellX % 80;
        gy = (cellY + 1) % 80;
        if (gx < 0) gx += 80;
        if (gy < 0) gy += 80;
        int up = gx * 80 + gy;

        gy = (cellY - 1) % 80;
        if (gx < 0) gx += 80;
        if (gy < 0) gy += 80;
        int down = gx * 80 + gy;

        // The five heights are averaged and multiplied by a tenth of the water's y scale, with an
        // extra 0.7 when WaterHight is set.
        if (SeaWaterAnim.WaterHight)
            return (HEIGHT_NEW[center] + HEIGHT_NEW[left] + HEIGHT_NEW[right] + HEIGHT_NEW[down] + HEIGHT_NEW[up]) * 0.2f * scale * 0.7f;

        return (HEIGHT80[center] + HEIGHT80[left] + HEIGHT80[right] + HEIGHT80[down] + HEIGHT80[up]) * 0.2f * scale;
    }

    public float GetDepth_Point(float x, float y)
    {
        float scale = SeaWaterAnim.singletone.transform.localScale.y * 0.1f;
        int cellX = Mathf.RoundToInt((x - SeaWaterAnim.singletone.transform.position.x - 0.0625f) / 0.125f + 40f);
        int cellY = Mathf.RoundToInt((y - SeaWaterAnim.singletone.transform.position.z - 0.0625f) / 0.125f + 40f);

        int gx = cellX % 80;
        int gy = cellY % 80;
        if (gx < 0) gx += 80;
        if (gy < 0) gy += 80;
        int index = gx * 80 + gy;

        if (SeaWaterAnim.WaterHight)
            return HEIGHT_NEW[index] * scale * 0.7f;

        return HEIGHT80[index] * scale;
    }

	void Start () {

        // Если этот режим - то запускаем метод рассчета высоты
        if (GENERATOR_MODE)
        {
            int INDEX = 0;
            for (int i1 = 0; i1 < 80; i1++)
            {
                for (int i2 = 0; i2 < 80; i2++)
                {
                    // Each box starts at its cell centre and a downward ray cast from 10 units
                    // above it drops it onto the hit surface; the stored height is relative to
                    // this object.
                    GameObject OBJEK = Instantiate(boxpref, transform.position + new Vector3((i1 - 40f) * 0.125f + 0.0625f, 0f, (i2 - 40f) * 0.125f + 0.0625f), H_math.ZeroAngle) as GameObject;
                    RaycastHit Hit;
                    if (Physics.Raycast(OBJEK.transform.position + Vector3.up * 10f, Vector3.down * 20f, out Hit))
                    {
                        OBJEK.transform.position = Hit.point;
                        HEIGHT_NEW[INDEX] = Hit.point.y - transform.position.y;
                        INDEX++;
                    }
                }
            }
        }

        singletone = this;
        gameObject.SetActive(false);
    }

}
