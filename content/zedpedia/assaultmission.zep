{
Full-blown Epidemic
Zedpedia
4
zedphoto
0
0
}
{
A territory the Zed have taken must be won back by an assault mission.
}
