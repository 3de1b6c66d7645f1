/// <summary>
/// Obstacle generator contracts; only the internal kind declares a method.
/// </summary>
public interface IInternalObstacleGenerator {
    void ModifyInternalObstacle(int[] obstacle, int[][] block_pattern);
}

public interface IExternalObstacleGenerator {
}
