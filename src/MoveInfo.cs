/// <summary>
/// Generic pair holding two public values, h and v, which the constructor sets.
/// </summary>
internal class MoveInfo<T, U>{
    public T h;
    public U v;
    public MoveInfo(T obj1, U obj2){
        h = obj1;
        v = obj2;
    }
}
