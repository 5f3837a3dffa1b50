/*
 * Cycles an Image through sprites, stepping every 0.05 seconds scaled by Speed and wrapping after
 * the last sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleIntroLines : MonoBehaviour {

    [SerializeField]
    Sprite[] sprites;
    [SerializeField]
    Image image;

    int currentFrame;
    float time;

    const float AnimationTime = 0.05f; // Each sprite

    public float Speed = 1;

    void Update () {
        time += Time.deltaTime * Speed;
        if (time > 0.05) {
            currentFrame = (currentFrame + 1) % sprites.Length;
            image.sprite = sprites[currentFrame];
            // Subtracting keeps the leftover time, but at most one sprite advances per Update; at
            // Speed 2 a step comes about every 0.025 seconds.
            time -= AnimationTime;
        }
    }
}
