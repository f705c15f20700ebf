/*
 * Picks a random spawn spot on one of three edges of the play area (the +z edge at zSpanLine, or
 * the x edges at ±xSpanLine) and an inward heading. The constructor keeps retrying until the
 * chosen spot has no collider of the given layers nearby. The getters then return the result.
 */
using UnityEngine;

public class BoatSpanwPoint
{
    private Vector3 position;
    private Vector3 direction;
    private float startYModif;
    private int spawnPointId;
    private bool isReady;
    private float xSpanLine = 90;
    private float zSpanLine = 60;
    public BoatSpanwPoint(float spawnValueX, float spawnValueY,LayerMask lm)
    {
        do
        {
            isReady = true;
            // i chooses the edge: above 0.666 the +z edge, above 0.333 the -x edge, otherwise the
            // +x edge. A blocked spot falls through to the next lower branch in the same pass, so
            // i = 0.8 with the top spot blocked tries -x and then +x before re-rolling.
            float i = Random.Range(0.0f,1.0f);
            if (i > 0.666)
            {
                spawnPointId = 0;
                position = new Vector3(Random.Range(-spawnValueX, spawnValueX), 0,zSpanLine);
                if (!isSmthClose(position,lm))
                {
                    // Heading points toward -z with a random sideways x part. After Normalize, (0,
                    // 0, -90) becomes (0, 0, -1).
                    direction = new Vector3(Random.Range(-90, 90), 0, -90);
                    direction.Normalize();
                    startYModif = 180;
                    return;
                }
                isReady = false;
            }
            if (i > 0.333)
            {
                spawnPointId = 3;
                position = new Vector3(-xSpanLine, 0,Random.Range(-spawnValueY, spawnValueY));
                if (!isSmthClose(position, lm))
                {
                    direction = new Vector3(90, 0, Random.Range(-135, 135));
                    direction.Normalize();
                    startYModif = 90;
                    return;
                }
                isReady = false;
            }
            if (i > 0)
            {
                spawnPointId = 1;
                position = new Vector3(xSpanLine, 0, Random.Range(-spawnValueY, spawnValueY));
                if (!isSmthClose(position, lm))
                {
                    direction = new Vector3(-90, 0, Random.Range(-135, 135));
                    direction.Normalize();
                    startYModif = 270;
                    return;
                }
                isReady = false;
            }
        } while (!isReady);
    }
    private bool isSmthClose(Vector3 position,LayerMask lm)
    {
        // A spot counts as blocked if any collider in the mask lies within 30 units.
        return Physics.CheckSphere(position, 30,lm);
    }
    public bool getReadyStatus()
    {
        return isReady;
    }
    public Vector3 getPosition()
    {
        return position;
    }
    public Vector3 getDirection()
    {
        return direction;
    }
    public float getStartYModif()
    {
        return startYModif;
    }
    public int getSpawnPointID()
    {
        return spawnPointId;
    }
}
