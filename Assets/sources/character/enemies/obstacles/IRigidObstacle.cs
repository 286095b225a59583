/*
 * Obstacle role with one method, ThawBody, whose behaviour implementers define.
 */
namespace Assets.sources.character.enemies.obstacles
{
    public interface IRigidObstacle
    {
        void ThawBody();
    }
}
