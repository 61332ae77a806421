/*
 * Moves one leaf across the screen. Start picks a random size, spin rate and start height from
 * ranges that the setters must fill before it runs. Update then drifts the leaf right and slightly
 * down with a small vertical wobble, spinning it, until it passes x = 25 and is destroyed.
 */
using UnityEngine;

public class LeafFly : MonoBehaviour
{
    Vector3 position;
    Vector3 scale;
    Vector3 rotation;

    float posY;

    Vector3 speed;
    float angleSpeed;

    float amplitudeY;
    float frequencyY;

    float offsetY;
    float time;

    float startX;
    float startY1;
    float startY2;

    float size1;
    float size2;

    float angleSpeed1;
    float angleSpeed2;

    public void SetStartX(float x)
    {
        startX = x;
    }
    public void SetStartY(float y1, float y2)
    {
        startY1 = y1;
        startY2 = y2;
    }
    public void SetAngleSpeed(float a1, float a2)
    {
        angleSpeed1 = a1;
        angleSpeed2 = a2;
    }
    public void SetSize(float s1, float s2)
    {
        size1 = s1;
        size2 = s2;
    }

    void Start()
    {
        scale.x = scale.y = scale.z = Random.Range(size1, size2);
        transform.localScale = scale;
        rotation.x = 0;
        rotation.y = 0;
        rotation.z = 0;
        angleSpeed = Random.RandomRange(angleSpeed1, angleSpeed2);

        position.x = startX;
        position.y = posY = Random.Range(startY1, startY2);
        position.z = -1;

        // Speed scales with size, so bigger leaves fly faster: scale 0.5 gives speed (1.0,
        // -0.1875) after the 2.5 factor.
        speed.x = scale.x * 0.8f;
        speed.y = scale.x * -0.15f;

        speed *= 2.5f;

        amplitudeY = 0.7f * scale.x;

        frequencyY = scale.x * 0.3f;

        time = Random.RandomRange(0f, 10f);
    }

    void Update()
    {
        time += Time.deltaTime;

        // The wobble is scaled by the frame time and added to posY rather than stored in it, so it
        // stays a small per-frame offset and never accumulates.
        offsetY = amplitudeY * Mathf.Sin(Mathf.PI * time * frequencyY) * Time.deltaTime;

        position.x += speed.x * Time.deltaTime;
        if (position.x > 25)
        {
            Destroy(gameObject);
            return;
        }

        posY += speed.y * Time.deltaTime;
        position.y = posY + offsetY;

        transform.localPosition = position;

        rotation.z = angleSpeed * time;
        transform.localRotation = Quaternion.Euler(rotation);
    }
}
