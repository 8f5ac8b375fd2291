{
Scientists
Zedpedia
7
zedphoto
0
0
}
{
Scientists rescued from a city go to work on research.
}
