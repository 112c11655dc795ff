using UnityEngine;

/// <summary>
/// Emergency car: it enters from far off the board, so it is removed only once it has crossed it.
/// </summary>
public class CopCar : TCDCar
{
    public static CopCar Create(Slice slice, float speed)
    {
        CopCar car = PrefabFactory.Instance.CreateCopCar().GetComponent<CopCar>();
        car.speed = speed;
        car.transform.position += Vector3.up * slice.SurfaceHeight() + Vector3.forward * slice.Index();
        return car;
    }

    protected override void Update()
    {
        if (GameData.gameState == GameState.PAUSED)
        {
            return;
        }
        transform.position += Vector3.right * speed * Time.deltaTime;
        if (speed > 0 ? transform.position.x > 15 : transform.position.x < -5)
        {
            Destroy(gameObject);
        }
    }
}
